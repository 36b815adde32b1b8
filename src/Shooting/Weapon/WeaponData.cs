/*
 * Editor-created asset holding one weapon's settings. WeaponEquipped uses totalBullets as the
 * starting reserve and magazineSize as the cap per reload. WeaponSwitcher matches weaponName
 * against WeaponIdentifier names, and PoseManager plays idleAnimation and reloadClip when the
 * selection changes.
 */
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Shooting.Manager;

namespace TeltaNix.Shooting.Weapon
{
    [CreateAssetMenu(menuName = "Top-Down Shooter/Weapon")]
    public class WeaponData : ScriptableObject
    {
        [Header("Basics")]
        public string weaponName;
        public Sprite weaponIcon;
        public WeaponType type;
        public float aimLength;
        public int totalBullets;
        public int magazineSize;
        public int bulletsPerFire;
        public float fireRate;

        [Header("Bullet")]
        public Rigidbody bulletPrefab;
        public float damage;
        public float fireForce;

        [Header("Reload")]
        public bool autoReload;
        public float reloadTime;

        [Header("Shake")]
        public float minShakeFactor;
        public float maxShakeFactor;
        public float shakeDuration;

        [Header("Audio Clips")]
        public AudioClip[] fireClips;
        public AudioClip reloadClip;
        public AudioClip emptyClip;

        [Header("Animations")]
        public AnimationTransaction idleAnimation;
        public AnimationTransaction shootAnimation;
        public AnimationTransaction reloadAnimation;
    }
}
