/*
 * Builds every prefab and weapon asset once under one inactive holder and keeps them in static
 * fields for the scene builders and other code. Ensure is the only entry point: it returns at once
 * while the holder exists, and otherwise rebuilds everything in dependency order. Weapons come
 * before characters, which read their names, and the stage button comes before the slide field
 * that points at it. Bullets, sparks and prefab objects are all made under the holder, so
 * destroying the holder removes them together.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEditor.Events;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.UI;
using TeltaNix.Shooting.Weapon;
using TeltaNix.UI;
using TeltaNix.Utils;

namespace Example
{
    /// <summary>
    /// The prefabs and weapon assets, made once under an inactive holder kept across scenes, so
    /// that no prefab component ever wakes; scenes and the project's code Instantiate them.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Unity's null check is true once the object is destroyed, so Ensure rebuilds after the
        /// holder is destroyed.
        /// </summary>
        private static GameObject holder;

        public static PoseManager Soldier, Marine;
        public static WeaponData Rifle, Shotgun, EnemyRifle, EnemyGun, TankCannon;
        public static EnemyController Enemy, Vehicle, Tank;
        public static Slide Slide;
        public static ListStarButton StageButton;
        public static ItemController Item;

        /// <summary>
        /// Makes them unless they are there (EngineHost.Reset destroys the holder too).
        /// </summary>
        public static void Ensure()
        {
            if (holder != null)
            {
                return;
            }

            holder = new GameObject("Prefabs");
            // Deactivated before any child exists, and Make parents each object before adding
            // components, so prefab components never run Awake or OnEnable.
            holder.SetActive(false);
            // Scene loads do not destroy it, so the static fields stay valid across scenes.
            Object.DontDestroyOnLoad(holder);

            // Arguments are damage, magazine, total, fireRate, reloadTime, aimLength, bullet and
            // fireForce: the rifle gets 12, 10, 60, 0.03, 1, 20, a 0.1-radius bullet and 30.
            Rifle = Weapon("Rifle", 12, 10, 60, 0.03f, 1f, 20, Bullet("RifleBullet", 0.1f), 30);
            Shotgun = Weapon("Shotgun", 30, 5, 30, 0.5f, 1.5f, 12, Bullet("ShotgunShell", 0.2f), 25);
            // Enemy weapons carry 999 total bullets.
            EnemyRifle = Weapon("EnemyRifle", 10, 30, 999, 0.5f, 1f, 20, Bullet("EnemyBullet", 0.1f), 20);
            EnemyGun = Weapon("EnemyGun", 15, 30, 999, 0.4f, 1f, 20, Bullet("EnemyHeavyBullet", 0.1f), 20);
            // Only the tank shell gets a blast radius, 3, so it alone becomes a Shell.
            TankCannon = Weapon("TankCannon", 40, 10, 999, 1f, 2f, 25, Bullet("TankShell", 0.3f, 3f), 15);

            // Must follow the weapons, because Character reads Rifle's and Shotgun's names.
            Soldier = Character("Soldier", 100, 6f);
            Marine = Character("Marine", 120, 5f);

            // Health and collider radius: 20 and 1.2 for the foot enemy, rising to 60 and 2.5 for
            // the tank.
            Enemy = EnemyPrefab("Enemy", 20, 1.2f);
            Vehicle = EnemyPrefab("Vehicle", 40, 2f);
            Tank = EnemyPrefab("Tank", 60, 2.5f);

            Slide = Make.Ui("Slide", holder.transform).AddComponent<Slide>();
            StageButton = StageButtonPrefab();
            // Assigned only after the stage button prefab exists.
            Slide.buttonPrefab = StageButton;
            Item = ItemPrefab();
        }

        private static WeaponData Weapon(string name, float damage, int magazine, int total, float fireRate,
            float reloadTime, float aimLength, Rigidbody bullet, float fireForce)
        {
            var weapon = ScriptableObject.CreateInstance<WeaponData>();
            weapon.name = name;
            // weaponName also names the model children in Character and is what show prints for a
            // player's weapon.
            weapon.weaponName = name;
            weapon.weaponIcon = Make.Sprite(name);
            weapon.aimLength = aimLength;
            weapon.totalBullets = total;
            weapon.magazineSize = magazine;
            // Every weapon fires one bullet per shot, reloads automatically and uses the same
            // shake settings.
            weapon.bulletsPerFire = 1;
            weapon.fireRate = fireRate;
            weapon.bulletPrefab = bullet;
            weapon.damage = damage;
            weapon.fireForce = fireForce;
            weapon.autoReload = true;
            weapon.reloadTime = reloadTime;
            weapon.minShakeFactor = 0.1f;
            weapon.maxShakeFactor = 0.3f;
            weapon.shakeDuration = 0.1f;
            // Clip names follow the weapon, e.g. "Rifle fire".
            weapon.fireClips = new[] { Make.Clip(name + " fire") };
            weapon.reloadClip = Make.Clip(name + " reload");
            weapon.emptyClip = Make.Clip(name + " empty");
            return weapon;
        }

        /// <summary>
        /// A bullet: flies by its velocity, removed after 3 s; with a blast radius, a Shell.
        /// </summary>
        private static Rigidbody Bullet(string name, float radius, float blast = 0)
        {
            var go = Make.Obj(name, holder.transform);
            var body = go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = radius;
            if (blast > 0)
            {
                // A bullet without a blast radius gets a Projectile, which is what Show counts as
                // bullets flying.
                go.AddComponent<Shell>().radius = blast;
            }
            else
            {
                go.AddComponent<Projectile>();
            }
            go.AddComponent<RemoveAfterTime>().removeAfterTime = 3;
            return body;
        }

        /// <summary>
        /// A player character: facing +z, firing from 1 ahead on y = 0, with an aiming line, a
        /// camera point for the end of a stage, a health bar and both weapon models.
        /// </summary>
        private static PoseManager Character(string name, float health, float speed)
        {
            var go = Make.Obj(name, holder.transform);
            // Tagged Player so Show lists it.
            go.tag = "Player";
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = 0.5f;

            var model = Make.Obj("Model", go.transform);
            model.AddComponent<Animator>();
            // Every character carries both weapon models; each child is named after its weapon's
            // weaponName and carries that name.
            foreach (var weapon in new[] { Rifle, Shotgun })
            {
                Make.Obj(weapon.weaponName, model.transform).AddComponent<WeaponIdentifier>().weaponName = weapon.weaponName;
            }

            // One unit ahead along local +z, at y 0.
            var fire = Make.Obj("FirePoint", go.transform, new Vector3(0, 0, 1));
            var aim = Make.Obj("AimingLine", fire.transform).AddComponent<LineRenderer>();
            aim.material = new Material { name = "AimingLine" };
            // Off at the start; Show reports aiming only while the line is enabled.
            aim.enabled = false;
            // Eight units up and six behind, pitched 50 degrees down toward the character.
            var cameraPoint = Make.Obj("CameraPoint", go.transform, new Vector3(0, 8, -6), new Vector3(50, 0, 0));

            var barHolder = Make.Ui("HealthBarHolder", go.transform);
            barHolder.transform.localPosition = new Vector3(0, 2, 0);
            // Turning the UI plane 90 degrees about x makes it face +y, toward the top-down
            // camera, two units above the character.
            barHolder.transform.localRotation = Quaternion.Euler(90, 0, 0);
            var bar = Make.Ui("HealthBar", barHolder.transform);
            var fill = Make.Image(bar.transform, "HealthFill", "bar");
            var hitFlash = Make.Obj("HitFlash", go.transform);

            var characterSource = go.AddComponent<AudioSource>();
            // The first source serves the character (health and controller), the second the
            // weapon.
            var weaponSource = go.AddComponent<AudioSource>();

            var playerHealth = go.AddComponent<PlayerHealth>();
            playerHealth.health = health;
            playerHealth.healthBar = (RectTransform)bar.transform;
            playerHealth.healthFill = fill;
            playerHealth.hitFlash = hitFlash;
            playerHealth.audioSource = characterSource;
            go.AddComponent<WeaponSwitcher>();

            var controller = go.AddComponent<PlayerController>();
            controller.speed = speed;
            controller.aimingLine = aim;
            controller.cameraTransform = cameraPoint.transform;
            controller.fireTransform = fire.transform;
            controller.characterSource = characterSource;
            controller.weaponSource = weaponSource;

            // The PoseManager is the handle kept in the field; the other parts are reached through
            // its GameObject.
            return go.AddComponent<PoseManager>();
        }

        /// <summary>
        /// An enemy facing -z (toward the base), walking on y = 0 by its NavMeshAgent.
        /// </summary>
        private static EnemyController EnemyPrefab(string name, float health, float radius)
        {
            // Yawed 180 degrees so local +z, where the fire point sits, faces -z toward the base.
            var go = Make.Obj(name, holder.transform, Vector3.zero, new Vector3(0, 180, 0));
            go.tag = "Enemy";
            go.AddComponent<SphereCollider>().radius = radius;
            var model = Make.Obj("Model", go.transform);
            model.AddComponent<Animator>();
            model.AddComponent<MeshRenderer>();
            // Placed just past the collider: radius 2.5 puts the tank's fire point at local z 3.
            var fire = Make.Obj("FirePoint", go.transform, new Vector3(0, 0, radius + 0.5f));
            var source = go.AddComponent<AudioSource>();

            var destroyable = go.AddComponent<Destroyable>();
            destroyable.health = health;
            destroyable.audioSource = source;
            // Each enemy prefab gets its own Spark, held under the holder rather than under the
            // enemy.
            destroyable.hitEffect = Make.Obj("Spark", holder.transform).transform;
            // Vehicles and tanks blow apart; soldiers sink.
            destroyable.explodeWhenDeath = name != "Enemy";
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<bl_MiniMapItem>();

            var controller = go.AddComponent<EnemyController>();
            controller.fireTransform = fire.transform;
            controller.characterSource = source;
            // A second source keeps weapon sounds apart from the character's.
            controller.weaponSource = go.AddComponent<AudioSource>();
            return controller;
        }

        /// <summary>
        /// A stage button: its number first (ListButton takes the first Text), the four flags
        /// and the stars image; onClick calls the clone's OnClicked.
        /// </summary>
        private static ListStarButton StageButtonPrefab()
        {
            var go = Make.Ui("StageButton", holder.transform);
            var button = go.AddComponent<Button>();
            // Made before the flags and stars so it is the first Text under the button.
            var number = Make.Label(go.transform, "Number", "0", null, TeltaNix.Localization.LocalizedFont.FontSize.BUTTON);
            var stage = go.AddComponent<ListStarButton>();
            stage.text = number;
            stage.doneFlag = Make.Image(go.transform, "Done", "done").gameObject;
            stage.doingFlag = Make.Image(go.transform, "Next", "next").gameObject;
            stage.lockFlag = Make.Image(go.transform, "Locked", "locked").gameObject;
            stage.purchaseFlag = Make.Image(go.transform, "Purchase", "buy").gameObject;
            stage.starImage = Make.Image(go.transform, "Stars");
            // Indexed by star count, from 0 to 3.
            stage.stars = new[] { Make.Sprite("0 stars"), Make.Sprite("1 star"), Make.Sprite("2 stars"), Make.Sprite("3 stars") };
            // A persistent listener on the prefab's own component, so Instantiate points each
            // clone's click at that clone.
            UnityEventTools.AddPersistentListener(button.onClick, stage.OnClicked);
            return stage;
        }

        /// <summary>
        /// An armory entry: name, preview, and a lock object holding the lock text; onClick calls
        /// the clone's OnClicked.
        /// </summary>
        private static ItemController ItemPrefab()
        {
            var go = Make.Ui("Item", holder.transform);
            var button = go.AddComponent<Button>();
            var item = go.AddComponent<ItemController>();
            item.itemNameText = Make.Label(go.transform, "Name", "");
            item.previewImage = Make.Image(go.transform, "Preview");
            // LockText is made under the lock object, so the one object covers both.
            item.lockObject = Make.Ui("Lock", go.transform);
            item.lockText = Make.Label(item.lockObject.transform, "LockText", "");
            // Wired the same persistent way as the stage button, so each clone calls its own
            // OnClicked.
            UnityEventTools.AddPersistentListener(button.onClick, item.OnClicked);
            return item;
        }
    }
}
