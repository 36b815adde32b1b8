/*
 * Serializable ShootingItem that pairs an item's saved state with the WeaponData asset holding its
 * stats.
 */
using System;
using UnityEngine;
using TeltaNix.Shooting.GameSave;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Shooting.Manager;

namespace TeltaNix.Shooting.Manager
{
    [Serializable]
    public class Weapon : ShootingItem
    {
        public WeaponData WeaponData;
    }
}
