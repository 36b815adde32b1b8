namespace TeltaNix.UI
{
    /// <summary>
    /// Done: cleared, Doing: the next one to play, Lock: not reached yet.
    /// </summary>
    public enum ButtonType
    {
        Done,
        Doing,
        Lock
    }
}
