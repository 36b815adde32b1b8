/*
 * Lists a character's states: none, idle, reloading, firing and dead.
 */
namespace TeltaNix.Shooting.Character
{
    public enum CharacterState
    {
        None,
        Idle,
        Reloading,
        Firing,
        Dead
    }
}
