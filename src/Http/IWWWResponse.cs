using UnityEngine;

namespace TeltaNix.Http
{
    /// <summary>
    /// Gets the finished request, with www null when the request failed.
    /// </summary>
    public interface IWWWResponse
    {
        void OnWWWResponse(WWWRequest request, WWW www);
    }
}
