/*
 * Tracks ammunition for one equipped weapon as a loaded count and a reserve, starting with nothing
 * loaded and totalBullets in reserve.
 */
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Shooting.Manager;

namespace TeltaNix.Shooting.Weapon
{
    public class WeaponEquipped
    {
        public WeaponEquipped(WeaponData weapon)
        {
            this.weapon = weapon;
            bullets = 0;
            bulletsLeft = weapon.totalBullets;
        }

        public int bullets { get; private set; }
        public int bulletsLeft { get; private set; }
        public WeaponData weapon { get; private set; }

        public bool Empty()
        {
            return bullets <= 0;
        }

        public void Fired()
        {
            // Decrements without a floor; callers check Empty before firing.
            bullets--;
        }

        public bool HasMoreBullets()
        {
            return bulletsLeft > 0;
        }

        /// <summary>
        /// Loaded rounds return to the reserve before refilling. For example, with a magazine of
        /// 30, 5 loaded and 40 in reserve, the pool is 45, leaving 30 loaded and 15 in reserve. A
        /// pool of 20 loads all 20.
        /// </summary>
        public void Reload()
        {
            bulletsLeft += bullets;
            if (bulletsLeft > weapon.magazineSize)
            {
                bullets = weapon.magazineSize;
                bulletsLeft -= weapon.magazineSize;
            }
            else
            {
                bullets = bulletsLeft;
                bulletsLeft = 0;
            }
        }
    }
}
