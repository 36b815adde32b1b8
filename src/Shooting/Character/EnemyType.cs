/*
 * Sorts enemies into three kinds: Enemy, Vehicle and Tank.
 */
namespace TeltaNix.Shooting.Character
{
    public enum EnemyType
    {
        Enemy,
        Vehicle,
        Tank
    }
}
