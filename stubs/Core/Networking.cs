// Stand-in for the Unity engine: the UnityEngine.Networking namespace, which the code names but does not use.
namespace UnityEngine.Networking
{
    internal static class NetworkingNamespace
    {
    }
}
