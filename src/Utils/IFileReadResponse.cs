namespace TeltaNix.Utils
{
    /// <summary>
    /// Gets what FileReader read: a string for ReadText, a byte[] for ReadBytes.
    /// </summary>
    public interface IFileReadResponse
    {
        void OnFileRead(object body);
    }
}
