namespace TeltaNix.Shooting.Character
{
    /// <summary>
    /// BASE_ONLY goes for the base, DEFENSIVE for the player once hurt, OFFENSIVE for the nearer
    /// of the two.
    /// </summary>
    public enum EnemyAI
    {
        BASE_ONLY,
        DEFENSIVE,
        OFFENSIVE
    }
}
