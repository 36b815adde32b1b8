namespace TeltaNix.GameSave
{
    /// <summary>
    /// How an item is unlocked.
    /// </summary>
    public enum ItemType
    {
        Unknown,
        UnlockByCode,
        UnlockAfterLogin,
        UnlockAfterStage,
        UnlockByCoin,
        UnlockByIAP
    }
}
