/*
 * Drives the player character each frame from cross-platform input. DoMovementInput moves the
 * rigidbody and picks the Idle, Walk or Run state. DoShootingInput treats the fire button as press
 * to aim, hold to track and release to shoot. The methods share several pieces of state: isAiming,
 * stickTimer (a half-second window after each shot while isFiring is true), the fireTimer cooldown
 * and isReloading. While aiming or firing, movement is cut to two thirds and stick turning is
 * blocked, so facing comes from the shoot axes instead. WeaponUpdated is raised after a weapon
 * switch, a shot and a finished reload so listeners can refresh.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using TeltaNix.Camera;
using TeltaNix.CrossPlatformInput;
using TeltaNix.Utils;
using TeltaNix.Shooting.Weapon;

namespace TeltaNix.Shooting.Character
{
    public class PlayerController : CharacterController
    {
        /// <summary>
        /// The event is static, so subscribers hear from any PlayerController without holding a
        /// reference to one; it passes the current weapon.
        /// </summary>
        public static event Action<WeaponEquipped> WeaponUpdated;

        [Header("Move")]
        public float speed = 6.0f;

        [Header("Aim")]
        public LineRenderer aimingLine;

        [Header("Camera Position")]
        public Transform cameraTransform;

        private UnityEngine.Camera mainCamera;
        private Rigidbody rgbody;
        private bool isAiming;
        /// <summary>
        /// True for 0.5 seconds after each shot, because Fire sets stickTimer to 0.5 and
        /// DoShootingInput counts it down.
        /// </summary>
        private bool isFiring { get { return stickTimer > 0; } }
        private bool isReloading;

        private float stickTimer;

        private const string FIRE = "Shoot";
        private const string RELOAD = "ReloadBullet";

        protected override void Awake()
        {
            base.Awake();

            // The rigidbody may sit on a child object; all movement and rotation go through it
            // rather than through the transform.
            rgbody = GetComponentInChildren<Rigidbody>();
        }

        protected override void Start()
        {
            base.Start();

            // The camera is cached in Start, and ConvertTouchToDirection reads its axes, so
            // turning needs this to be set first.
            mainCamera = UnityEngine.Camera.main;
        }

        protected override void ResetDefaults()
        {
            base.ResetDefaults();

            // Clearing stickTimer ends the firing window and StopAiming hides the line, so a reset
            // character can turn and run at full speed again.
            stickTimer = 0;
            StopAiming();
        }

        protected override void DoMovementInput()
        {
            float h = CrossPlatformInputManager.GetAxisRaw("Horizontal");
            float v = CrossPlatformInputManager.GetAxisRaw("Vertical");

            if (CanMove())
            {
                Vector3 movement = new Vector3(h, 0, v);
                // Normalizing gives the same speed diagonally; for example, h=1 and v=1 at speed 6
                // with a 0.02 s frame give about 0.085 per axis, or about 0.057 while aiming.
                if (h != 0 || v != 0)
                {
                    movement = movement.normalized * speed * Time.deltaTime;
                    if (isAiming || isFiring)
                    {
                        movement = movement * 2 / 3;
                    }
                    rgbody.MovePosition(this.transform.position + movement);
                }

                // The animation state is chosen from the raw axes, apart from the movement above.
                if (h == 0 && v == 0)
                {
                    Idle();
                }
                else if (isAiming || isFiring)
                {
                    Walk();
                }
                else
                {
                    Run();
                }
            }
            else
            {
                Idle();
            }

            // This turns toward the move direction; CanTurn is false while aiming or firing, so it
            // does not fight the shoot-axis turning in Aiming.
            if (CanTurn())
            {
                Turning(h, v);
            }
        }

        protected override void DoShootingInput()
        {
            // fireTimer counts down every frame, even below zero; CanFire only needs it to be zero
            // or less.
            fireTimer -= Time.deltaTime;
            if (stickTimer > 0)
            {
                stickTimer -= Time.deltaTime;
                if (stickTimer <= 0 && !isReloading)
                {
                    // The state returns to Idle once the post-shot window runs out, unless a
                    // reload is pending; ReloadEnded returns it then.
                    UpdateState(CharacterState.Idle);
                }
            }

            // Reload is checked before fire, so a reload started this frame makes CanFire fail for
            // a release in the same frame.
            if (CrossPlatformInputManager.GetButtonDown(RELOAD))
            {
                Reload();
            }

            // A shot happens only on release: the press shows the aiming line and holding the
            // button tracks the target.
            if (CrossPlatformInputManager.GetButtonDown(FIRE))
            {
                StartAiming();
            }
            if (CrossPlatformInputManager.GetButton(FIRE))
            {
                Aiming();
            }
            if (CrossPlatformInputManager.GetButtonUp(FIRE))
            {
                StopAiming();

                // CanFire can itself play the empty sound or start an automatic reload through
                // Empty.
                if (CanFire())
                {
                    Fire();
                }
            }
        }

        public void Reload()
        {
            // This guard stops a second press from queuing another ReloadEnded call.
            if (isReloading)
            {
                return;
            }

            isReloading = true;

            UpdateState(CharacterState.Reloading);
            // Invoke finds ReloadEnded by its name string, so renaming that method stops reloads
            // from finishing without a compile error.
            Invoke("ReloadEnded", currentWeapon.weapon.reloadTime);

            weaponSource.clip = currentWeapon.weapon.reloadClip;
            weaponSource.Play();
        }

        public Transform GetCameraTransform()
        {
            return cameraTransform;
        }

        public override void SwitchWeapon(int index)
        {
            // The event is raised after the base switch so that listeners receive the new weapon.
            base.SwitchWeapon(index);

            if (WeaponUpdated != null)
            {
                WeaponUpdated(currentWeapon);
            }
        }

        private void ReloadEnded()
        {
            // Ammo is refilled only when the reload time ends; clearing isReloading lets CanFire
            // pass again.
            currentWeapon.Reload();
            UpdateState(CharacterState.Idle);
            isReloading = false;

            if (WeaponUpdated != null)
            {
                WeaponUpdated(currentWeapon);
            }
        }

        protected override bool CanTurn()
        {
            if (!base.CanTurn())
            {
                return false;
            }

            // Stick turning is blocked while aiming and for the half-second after a shot.
            if (isAiming || isFiring)
            {
                return false;
            }

            return true;
        }

        protected override void Fire()
        {
            base.Fire();

            // This opens the post-shot window, and fireRate is used as the seconds of cooldown
            // before the next shot.
            stickTimer = 0.5f;
            fireTimer = currentWeapon.weapon.fireRate;

            if (Singleton<ScreenShakeController>.IsInstanceExists)
            {
                ScreenShakeController cameraController = ScreenShakeController.instance;
                // The shake strength is picked at random between the weapon's minimum and maximum
                // for each shot.
                float shakeFactor = UnityEngine.Random.Range(currentWeapon.weapon.minShakeFactor, currentWeapon.weapon.maxShakeFactor);
                cameraController.DoShake(fireTransform.position, shakeFactor, currentWeapon.weapon.shakeDuration);
            }

            if (WeaponUpdated != null)
            {
                WeaponUpdated(currentWeapon);
            }
        }

        protected override bool CanFire()
        {
            if (!base.CanFire())
            {
                return false;
            }

            // Empty runs first on every attempt and has side effects, so each blocked shot on an
            // empty weapon plays a sound or requests a reload; Reload's own guard ignores the
            // request while a reload is already running.
            if (Empty() || isReloading || fireTimer > 0)
            {
                return false;
            }

            return true;
        }

        private bool Empty()
        {
            // Having no weapon counts as empty, with no sound.
            if (currentWeapon == null)
            {
                return true;
            }

            bool empty = currentWeapon.Empty();
            if (empty)
            {
                // The empty clip plays when there is no spare ammo or automatic reload is off;
                // otherwise a reload starts.
                if (!currentWeapon.HasMoreBullets() || !currentWeapon.weapon.autoReload)
                {
                    weaponSource.clip = currentWeapon.weapon.emptyClip;
                    weaponSource.Play();
                }
                else if (currentWeapon.weapon.autoReload)
                {
                    Reload();
                }
            }

            return empty;
        }

        private void Turning(float h, float v)
        {
            Vector2 direction = ConvertTouchToDirection(h, v);

            if (direction != Vector2.zero)
            {
                // Atan2 measures counterclockwise from +x, and 90 minus it gives a yaw clockwise
                // from +z. For example, direction (0,1) gives yaw 0, facing +z, and direction
                // (1,0) gives yaw 90, facing +x.
                float newAngle = 90 - Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                Quaternion newRotation = Quaternion.Euler(0, newAngle, 0);
                rgbody.MoveRotation(newRotation);
            }
        }

        private void StartAiming()
        {
            isAiming = true;

            // While the cooldown runs, aiming still works but the line stays hidden.
            if (aimingLine != null && fireTimer <= 0)
            {
                aimingLine.enabled = true;
            }
        }

        private void Aiming()
        {
            if (currentWeapon == null)
            {
                return;
            }

            // Without an aiming line only the turning below runs.
            if (aimingLine != null)
            {
                RaycastHit hit;
                Ray r = new Ray();
                r.origin = aimingLine.transform.position;
                r.direction = aimingLine.transform.forward;

                // On a hit within aimLength, the line's second point is shortened to the
                // player-to-hit distance and turns red; otherwise it is set to the full aimLength
                // and turns yellow.
                if (Physics.Raycast(r, out hit, currentWeapon.weapon.aimLength))
                {
                    Vector3 p = aimingLine.GetPosition(1);
                    aimingLine.SetPosition(1, new Vector3(p.x, p.y, (hit.point - transform.position).magnitude));
                    aimingLine.material.color = Color.red;
                }
                else
                {
                    aimingLine.SetPosition(1, new Vector3(0, 0, currentWeapon.weapon.aimLength));
                    aimingLine.material.color = Color.yellow;
                }
            }

            // Rotate player towards aiming pointer
            float h = CrossPlatformInputManager.GetAxisRaw("ShootHorizontal");
            float v = CrossPlatformInputManager.GetAxisRaw("ShootVertical");
            Turning(h, v);
        }

        private void StopAiming()
        {
            if (aimingLine != null)
            {
                aimingLine.enabled = false;
            }
            isAiming = false;
        }

        private Vector2 ConvertTouchToDirection(float h, float v)
        {
            // This is a dead zone: a squared length above 0.01 means a stick length above 0.1.
            if (new Vector3(h, v, 0.0f).sqrMagnitude > 0.01)
            {
                // The camera's up and right axes are flattened onto the ground and normalized, so
                // input directions follow the camera's screen axes.
                Vector3 forward = mainCamera.transform.TransformDirection(Vector3.up);
                forward.y = 0;
                forward.Normalize();

                Vector3 right = mainCamera.transform.TransformDirection(Vector3.right);
                right.y = 0;
                right.Normalize();

                Vector3 targetDir = forward * (v) + right * (h);
                targetDir.Normalize();

                // The ground x and z are packed into a Vector2 for the Atan2 call in Turning.
                Vector2 targetDirection = new Vector2(targetDir.x, targetDir.z);
                return targetDirection;
            }
            return Vector2.zero;
        }
    }
}
