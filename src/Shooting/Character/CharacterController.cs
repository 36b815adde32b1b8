/*
 * Drives a shooting character frame by frame. Once SetReady has been called, Update either reacts
 * to a death reported by the sibling Destroyable or runs the movement and shooting hooks that
 * subclasses override. It then times out the muzzle effects, plays an animation when the state
 * differs from the last frame's, and eases the turret back from recoil. Weapons live in a two-slot
 * array that EquipWeapon fills and SwitchWeapon selects. Fire reads the selected slot to pick a
 * sound, launch a projectile and start the recoil, while UpdateState refuses to leave Dead.
 */
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Shooting.Character
{
    public class CharacterController : MonoBehaviour
    {
        [Header("Animations")]
        public AnimationTransaction idleAnimation;
        public AnimationTransaction walkAnimation;
        public AnimationTransaction runAnimation;
        public AnimationTransaction[] deathAnimations;

        [Header("Audio")]
        public AudioSource characterSource;
        public AudioSource weaponSource;

        [Header("Shoot")]
        public Transform turretTransform;
        public Transform targetTransform;
        /// <summary>
        /// Sampled by Update from 0 to 1 as the recoil runs out, so the curve shapes how far the
        /// turret is pushed back over time; it is read only while a recoil is in progress.
        /// </summary>
        public AnimationCurve m_FireRecoilCurve;
        public Transform fireTransform;
        public Light firingLight;
        public ParticleSystem muzzleFlash;

        protected Destroyable health;
        protected Animator animator;
        protected WeaponSwitcher weaponSwitcher;
        protected int currentWeaponIndex;
        protected WeaponEquipped[] equipped = new WeaponEquipped[2];

        /// <summary>
        /// Update compares these two each frame and calls Transact only on a change, so an
        /// animation starts once per state change rather than restarting every frame.
        /// lastFrameState starts as None so the first ready frame triggers a transition.
        /// </summary>
        protected CharacterState lastFrameState;
        protected CharacterState currentState;

        protected float fireTimer;
        protected float effectTimer;

        protected bool isDead;

        private Vector3 defaultTurretPos;
        private Vector2 recoilDirection;
        /// <summary>
        /// Recoil progress: Fire sets it to 1 and Update runs it down to 0 at m_FireRecoilSpeed per
        /// second, so with the default speed of 4 a recoil lasts 0.25 seconds.
        /// </summary>
        private float m_RecoilTime;
        public float m_FireRecoilMagnitude = 0.25f;
        public float m_FireRecoilSpeed = 4f;

        public virtual bool isReady { get; protected set; }
        /// <summary>
        /// Null while no slot is selected (index -1 from Awake) or the selected slot is still
        /// empty, so callers check it before reading its weapon.
        /// </summary>
        public virtual WeaponEquipped currentWeapon
        {
            get
            {
                if (equipped != null && currentWeaponIndex >= 0 && currentWeaponIndex < equipped.Length)
                    return equipped[currentWeaponIndex];
                return null;
            }
        }

        public virtual bool isPaused => Singleton<GameManager>.instance.isPaused;
        public virtual bool isGameOver => Singleton<GameManager>.instance.isGameOver;
        #region HANDLER FUNCTIONS
        /// <summary>
        /// Caches the sibling components and marks the character not ready with no weapon selected;
        /// Update does nothing until SetReady is called.
        /// </summary>
        protected virtual void Awake()
        {
            health = GetComponent<Destroyable>();
            animator = GetComponentInChildren<Animator>();
            weaponSwitcher = GetComponent<WeaponSwitcher>();

            if (turretTransform != null) defaultTurretPos = turretTransform.localPosition;

            isReady = false;
            isDead = false;
            currentWeaponIndex = -1;
        }

        protected virtual void Start()
        {
            lastFrameState = CharacterState.None;
            currentState = CharacterState.Idle;
            ResetDefaults();
        }

        /// <summary>
        /// The order matters: the state is decided first (death or input), effects are timed out,
        /// then a state change becomes an animation, and the turret position is rebuilt last from
        /// its resting position plus any recoil.
        /// </summary>
        protected virtual void Update()
        {
            if (!isReady) return;
            // Die is called on every frame while the Destroyable reports death, so overrides must
            // tolerate repeat calls, as EnemyController does with its isDead check; the input
            // hooks are skipped from then on.
            if (health != null && health.isDead)
            {
                Die();
                currentState = CharacterState.Dead;
            }
            else
            {
                DoMovementInput();
                DoShootingInput();
            }

            UpdateEffects();

            if (lastFrameState != currentState) Transact(currentState);
            lastFrameState = currentState;

            if (turretTransform != null)
            {
                Vector2 recoilPos = Vector2.zero;
                if (m_RecoilTime > 0f)
                {
                    m_RecoilTime = Mathf.Clamp01(m_RecoilTime - Time.deltaTime * m_FireRecoilSpeed);
                    float currentMag = m_FireRecoilCurve.Evaluate(1f - m_RecoilTime);
                    recoilPos += recoilDirection * currentMag * m_FireRecoilMagnitude;
                }
                // The recoil moves the turret only on x and z, so it keeps its resting height;
                // with no recoil running the offset is zero and the turret sits at its resting
                // position.
                turretTransform.localPosition = defaultTurretPos + new Vector3(recoilPos.x, 0, recoilPos.y);
            }
        }
        #endregion
        #region ABSTRACT FUNCTIONS
        protected virtual void Die()
        {

        }

        protected virtual void ResetDefaults()
        {
            fireTimer = 0f;
            effectTimer = 0f;
            DisableShootingEffects();
        }

        /// <summary>
        /// Dead is final: once currentState is Dead, later requests from the input code are
        /// ignored.
        /// </summary>
        protected virtual void UpdateState(CharacterState state)
        {
            if (currentState != CharacterState.Dead)
                currentState = state;
        }

        /// <summary>
        /// Plays the animation for a newly entered state: the weapon's animation for Idle,
        /// Reloading and Firing when a weapon is selected, and a randomly chosen death animation
        /// for Dead; any other state plays nothing here.
        /// </summary>
        protected virtual void Transact(CharacterState state)
        {
            switch (state)
            {
                case CharacterState.Idle:
                    if (currentWeapon != null)
                        currentWeapon.weapon.idleAnimation.Play(animator);
                    break;

                case CharacterState.Reloading:
                    if (currentWeapon != null)
                        currentWeapon.weapon.reloadAnimation.Play(animator);
                    break;

                case CharacterState.Firing:
                    if (currentWeapon != null)
                        currentWeapon.weapon.shootAnimation.Play(animator);
                    break;

                case CharacterState.Dead:
                    if (deathAnimations.Length > 0)
                    {
                        AnimationTransaction anim = deathAnimations[Random.Range(0, deathAnimations.Length)];
                        anim.Play(animator);
                    }
                    break;
            }
        }

        protected virtual void Idle()
        {
            if (idleAnimation != null)
                idleAnimation.Play(animator);
        }

        protected virtual void Walk()
        {
            if (walkAnimation != null)
                walkAnimation.Play(animator);
        }

        protected virtual void Run()
        {
            if (runAnimation != null)
                runAnimation.Play(animator);
        }

        public virtual void SetReady() => isReady = true;
        /// <summary>
        /// Places the weapon in the first empty slot and, by default, selects it; when both slots
        /// are full the call changes nothing.
        /// </summary>
        public virtual void EquipWeapon(WeaponData weapon, bool switchWeapon = true)
        {
            for (int i = 0; i < equipped.Length; i++)
            {
                if (equipped[i] == null)
                {
                    equipped[i] = new WeaponEquipped(weapon);
                    if (switchWeapon) SwitchWeapon(i);
                    return;
                }
            }
        }

        public virtual void SwitchWeapon(int index)
        {
            if (index < 0 || index >= equipped.Length) return;
            CancelInvoke();

            currentWeaponIndex = index;
            // Selecting an empty slot still changes the index, leaving currentWeapon null until a
            // weapon is equipped there.
            if (currentWeapon != null)
            {
                if (weaponSwitcher != null)
                {
                    weaponSwitcher.SwitchWeapon(currentWeapon.weapon);
                }

                currentWeapon.weapon.idleAnimation.Play(animator);
            }
        }

        protected virtual bool CanMove()
        {
            if (currentState == CharacterState.Dead || isPaused || isGameOver)
                return false;

            return true;
        }

        protected virtual bool CanTurn()
        {
            if (currentState == CharacterState.Dead || isPaused || isGameOver)
                return false;

            return true;
        }

        protected virtual bool CanFire()
        {
            if (currentState == CharacterState.Dead || isPaused || isGameOver)
                return false;

            return true;
        }

        /// <summary>
        /// Counts down the 0.1 seconds set by EnableShootingEffects, about six frames at 60 per
        /// second, then hides the light and flash.
        /// </summary>
        protected virtual void UpdateEffects()
        {
            effectTimer -= Time.deltaTime;
            if (effectTimer <= 0f)
                DisableShootingEffects();
        }

        protected virtual void EnableShootingEffects()
        {
            if (firingLight != null) firingLight.enabled = true;
            if (muzzleFlash != null)
            {
                muzzleFlash.Stop();
                muzzleFlash.Play();
            }
            effectTimer = 0.1f;
        }

        protected virtual void DisableShootingEffects()
        {
            if (firingLight != null) firingLight.enabled = false;
            if (muzzleFlash != null) muzzleFlash.Stop();
        }

        protected virtual void Fire()
        {
            if (currentWeapon == null) return;
            UpdateState(CharacterState.Firing);

            EnableShootingEffects();

            weaponSource.clip = currentWeapon.weapon.fireClips[Random.Range(0, currentWeapon.weapon.fireClips.Length)];
            weaponSource.Play();

            currentWeapon.Fired();

            Rigidbody bullet = Instantiate(currentWeapon.weapon.bulletPrefab);
            if (bullet != null)
            {
                bullet.transform.position = fireTransform.position;
                bullet.transform.rotation = fireTransform.rotation;
                // The projectile ignores every collider on this character and its children, so it
                // cannot hit its own shooter as it spawns.
                Collider[] characterColliders = GetComponentsInChildren<Collider>();
                foreach (var characterCollider in characterColliders)
                {
                    Physics.IgnoreCollision(bullet.GetComponent<Collider>(), characterCollider);
                }
                bullet.velocity = currentWeapon.weapon.fireForce * fireTransform.forward;
            }

            Projectile projectile = bullet.GetComponent<Projectile>();
            if (projectile != null)
                projectile.Setup(this.gameObject.tag, GetProjectileDamage());

            if (turretTransform != null)
            {
                // Direction from the target to the turret, i.e. away from the target, taken into
                // this character's local space; its x and z become the recoil direction, so the
                // turret kicks backwards.
                Vector3 normalPos = transform.InverseTransformVector(
                    (turretTransform.position - targetTransform.position).normalized);
                recoilDirection = new Vector2(normalPos.x, normalPos.z);
                m_RecoilTime = 1f;
            }
        }

        protected virtual float GetProjectileDamage() => currentWeapon.weapon.damage;
        #endregion
        #region INTERNAL USES FUNCTIONS
        /// <summary>
        /// Returns the launch velocity that carries a projectile from firePosition to
        /// targetFirePosition under Physics.gravity at launchAngle degrees. The speed follows the
        /// ballistic formula v = d * sqrt(g) / (sqrt(cos a) * sqrt(2 d sin a + 2 h cos a)), where d
        /// is the horizontal distance and h is the height of the fire point above the target. For
        /// example, a = 45, d = 10, h = 0 and g = 9.81 give v ≈ 9.9.
        /// </summary>
        private Vector3 CalculateFireVector(Vector3 targetFirePosition, Vector3 firePosition, float launchAngle)
        {
            Vector3 horizontalTargetPosition = targetFirePosition;
            horizontalTargetPosition.y = firePosition.y;
            Vector3 horizontalToTarget = horizontalTargetPosition - firePosition;
            float horizontalDistance = horizontalToTarget.magnitude;

            float gravity = Mathf.Abs(Physics.gravity.y);

            float verticalOffset = firePosition.y - targetFirePosition.y;

            //Calculation for velocity, more importantly horizontalVelocity based on spawn and target locations
            float radianLaunchAngle = Mathf.Deg2Rad * launchAngle;


            float invAngleCos = Mathf.Cos(radianLaunchAngle);

            invAngleCos = (invAngleCos == 0) ? 0.0001f : invAngleCos;

            float mod1 = horizontalDistance * Mathf.Sqrt(gravity) * Mathf.Sqrt(1 / invAngleCos);

            // If the target is too high for the chosen angle, this sum is negative and Mathf.Sqrt
            // yields NaN.
            float mod2_sqrt = Mathf.Sqrt(2 * horizontalDistance * Mathf.Sin(radianLaunchAngle) + 2 * verticalOffset * invAngleCos);
            mod2_sqrt = mod2_sqrt == 0 ? 0.0001f : mod2_sqrt;

            float singleVelocity = mod1 / mod2_sqrt;

            horizontalDistance = horizontalDistance == 0 ? 0.0001f : horizontalDistance;
            Vector3 horizontalDirection = horizontalToTarget / horizontalDistance;
            horizontalDirection.y = 0;

            // This axis is perpendicular to the horizontal direction; rotating by launchAngle
            // about it raises the direction to the launch angle, and the result is then scaled to
            // the computed speed.
            Vector3 RotationVec = Vector3.Cross(horizontalDirection, Vector3.up);
            Quaternion tilt = Quaternion.AngleAxis(launchAngle, RotationVec);
            horizontalDirection = tilt * horizontalDirection.normalized;
            horizontalDirection *= singleVelocity;
            return horizontalDirection;
        }
        #endregion

        #region ABTRACT USES FUNCTIONS
        protected virtual void DoMovementInput()
        {

        }

        protected virtual void DoShootingInput()
        {

        }
        #endregion
        #region DEBUG 
        private void OnDrawGizmos()
        {
        }
        #endregion
    }
}
