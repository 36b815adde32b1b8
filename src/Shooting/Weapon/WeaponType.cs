/*
 * Tells the two kinds of weapon apart: Gun and Turret.
 */
namespace TeltaNix.Shooting.Weapon
{
    public enum WeaponType
    {
        Gun,
        Turret
    }
}
