/*
 * Shows the weapon model matching a WeaponData by toggling child objects marked with
 * WeaponIdentifier, or hides all of them.
 */
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Utils;
using TeltaNix.Audio;

namespace TeltaNix.Shooting.Weapon
{
    public class WeaponSwitcher : MonoBehaviour
    {
        public void SwitchWeapon(WeaponData weaponData)
        {
            // Inactive children are included so a hidden model can be turned back on; if several
            // identifiers share the name, all of them are activated.
            WeaponIdentifier[] identifiers = GetComponentsInChildren<WeaponIdentifier>(true);
            foreach (WeaponIdentifier identifier in identifiers)
            {
                if (identifier.weaponName.Equals(weaponData.weaponName))
                {
                    identifier.gameObject.SetActive(true);
                }
                else
                {
                    identifier.gameObject.SetActive(false);
                }
            }
        }

        public void UnwieldWeapon()
        {
            // Only active children are found, which is enough because inactive models are already
            // hidden.
            WeaponIdentifier[] identifiers = GetComponentsInChildren<WeaponIdentifier>();
            foreach (WeaponIdentifier identifier in identifiers)
            {
                identifier.gameObject.SetActive(false);
            }
        }
    }
}
