using TeltaNix.Shooting.Weapon;

namespace TeltaNix.Shooting.Character
{
    /// <summary>
    /// What GameManager picks for one enemy to spawn; vehicles leave enemyWeapon null.
    /// </summary>
    public struct EnemyStruct
    {
        public EnemyController enemyPrefab;
        public WeaponData enemyWeapon;
        public EnemyAI enemyAI;
        public int enemyFactor;
    }
}
