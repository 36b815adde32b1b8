/*
 * Marks a weapon model inside a character so WeaponSwitcher can find it by name.
 */
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Shooting.Manager;

namespace TeltaNix.Shooting.Weapon
{
    public class WeaponIdentifier : MonoBehaviour
    {
        public string weaponName;
    }
}
