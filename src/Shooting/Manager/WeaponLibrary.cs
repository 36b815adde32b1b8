/*
 * Holds the weapon list across scenes and tracks which weapon is selected. On Start, and whenever
 * Category.ProgressUpdated fires, LoadSave reloads each weapon's saved state and picks the active
 * one, falling back to the first weapon. A click relayed by ItemController.OnItemSelected makes
 * the chosen weapon the only active one and saves player data. PoseManager and GameManager read
 * currentWeapon.
 */
using System;
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Manager;
using TeltaNix.Shooting.UI;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Shooting.GameSave;
using TeltaNix.GameSave;

namespace TeltaNix.Shooting.Manager
{
    public class WeaponLibrary : Singleton<WeaponLibrary>
    {
        public static Action<WeaponData> WeaponChanged;

        public Weapon[] weapons;

        public Weapon currentWeapon { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Survives scene loads, so the game scene sees the same selection that the menu set.
            DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            LoadSave();
        }

        private void OnEnable()
        {
            ItemController.OnItemSelected += OnItemSelected;
            Category.ProgressUpdated += OnProgressUpdated;
        }

        private void OnDisable()
        {
            ItemController.OnItemSelected -= OnItemSelected;
            Category.ProgressUpdated -= OnProgressUpdated;
        }

        private void LoadSave()
        {
            bool hasCurrentItem = false;
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].LoadSave();
                if (weapons[i].IsActive())
                {
                    // If several weapons load as active, the last one in the array becomes
                    // current.
                    currentWeapon = weapons[i];
                    hasCurrentItem = true;
                }
            }

            if (!hasCurrentItem)
            {
                // currentWeapon ends up null only when the array is empty; otherwise the first
                // weapon is activated as the default.
                if (weapons.Length > 0)
                {
                    currentWeapon = weapons[0];
                    weapons[0].SetActive(true, true);
                }
                else
                {
                    currentWeapon = null;
                }
            }
        }

        private void OnProgressUpdated()
        {
            LoadSave();
        }

        private void OnItemSelected(ShootingItem item)
        {
            // The same event fires for every ShootingItem, so items whose id matches no weapon are
            // ignored here.
            if (Contains(item))
            {
                foreach (Weapon weapon in weapons)
                {
                    if (weapon.Equals(item))
                    {
                        weapon.SetActive(true, false);
                        currentWeapon = weapon;
                    }
                    else if (weapon.IsActive())
                    {
                        // Deactivates every other weapon that is active, so exactly one weapon
                        // stays active before the data is saved.
                        weapon.SetActive(false, false);
                    }
                }

                PlayerDataManager.instance.SaveData();
            }
        }

        private bool Contains(ShootingItem item)
        {
            foreach (Weapon weapon in weapons)
            {
                if (weapon.id.Equals(item.id))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
