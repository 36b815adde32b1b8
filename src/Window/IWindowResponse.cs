namespace TeltaNix.Window
{
    /// <summary>
    /// Gets the button a window was closed with; windowId tells the windows apart.
    /// </summary>
    public interface IWindowResponse
    {
        void OnWindowResponse(int windowId, ResponseCode responseCode);
    }
}
