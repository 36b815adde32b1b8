/*
 * Enemy behaviour built on the character base. A spawner calls Setup with an AI mode and a level;
 * this scales health, damage and fire interval by a difficulty factor and finds the objects tagged
 * Base and Player. Each frame, ConfirmTarget picks the base or the player according to the AI
 * mode. The nav agent then either walks toward that target or, once within range, stops and turns
 * to face it. Meanwhile the turret swings toward the player and fires whenever the cooldown has
 * run out, and a player revival re-finds the tagged objects.
 */
using TeltaNix.Shooting.Manager;
using UnityEngine;
using UnityEngine.AI;

namespace TeltaNix.Shooting.Character
{
    public class EnemyController : CharacterController
    {
        private NavMeshAgent navAgent;
        private Transform target;

        private GameObject baseObject;
        private GameObject player;

        private EnemySpawner spawner;
        private EnemyAI enemyAI;
        private float factor;

        private float targetDistance;
        public float minDistance = 15f;
        /// <summary>
        /// Seconds between shots once Setup has run; Fire copies it into fireTimer.
        /// </summary>
        private float fireRate = 10f;
        private float fireRange = 15f;
        #region HANDLER FUNCTIONS
        protected override void Start()
        {
            base.Start();
            health = GetComponent<Destroyable>();
            navAgent = GetComponent<NavMeshAgent>();
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled or destroyed enemy receives no revival
            // callbacks.
            GameManager.PlayerRevived += OnPlayerRevived;
        }

        private void OnDisable()
        {
            GameManager.PlayerRevived -= OnPlayerRevived;
        }

        /// <summary>
        /// Example: level 3 gives factor 1.5, so health 10 becomes 15 of 15, and a weapon fireRate
        /// of 0.5 gives 0.5 / 1.5 * 10 ≈ 3.3 seconds between shots. The weapon values are read only
        /// if a weapon is already selected when Setup runs.
        /// </summary>
        public void Setup(EnemySpawner spawner, EnemyAI ai, int level)
        {
            this.spawner = spawner;
            this.enemyAI = ai;

            this.factor = GetDefaultFactor(level);
            health.SetHealth(factor * health.health);

            if (currentWeapon != null)
            {
                fireRange = currentWeapon.weapon.aimLength * factor;
                fireRate = (currentWeapon.weapon.fireRate / factor) * 10f;
            }

            PrepareTargets();
        }

        protected override void DoMovementInput()
        {
            // ConfirmTarget also refreshes targetDistance, which the range check below relies on.
            ConfirmTarget();

            if (target == null) return;

            if (CanMove())
            {
                if (target != null)
                {
                    // The stopping range is the shorter of minDistance and the weapon's aim
                    // length, so the enemy stops where it can still aim.
                    float distanceCheck = minDistance;
                    if (currentWeapon != null)
                        distanceCheck = Mathf.Min(currentWeapon.weapon.aimLength, minDistance);

                    if (distanceCheck >= targetDistance)
                    {
                        Idle();
                        navAgent.isStopped = true;
                        navAgent.SetDestination(target.position);
                        Quaternion currentRotation = transform.rotation;
                        transform.LookAt(target.transform);
                        Quaternion desiredRotation = transform.rotation;
                        // Quaternion.Lerp clamps its factor to 1, so an angular speed of 120 at 60
                        // frames per second (a factor of 2) completes the turn in a single frame.
                        transform.rotation = Quaternion.Lerp(currentRotation, desiredRotation, navAgent.angularSpeed * Time.deltaTime);
                    }
                    else
                    {
                        // Outside the stopping range the agent walks toward the target at a fixed
                        // speed of 2.
                        Walk();
                        navAgent.speed = 2f;
                        navAgent.isStopped = false;
                        navAgent.SetDestination(target.position);
                    }
                }
                else
                {
                    navAgent.speed = 0;
                    navAgent.isStopped = true;
                }
            }
            else
            {
                Idle();
                if (navAgent != null)
                {
                    navAgent.speed = 0;
                    navAgent.isStopped = true;
                }
            }
        }

        protected override void DoShootingInput()
        {
            fireTimer -= Time.deltaTime;

            if (turretTransform != null && targetTransform != null)
            {
                Quaternion currentRotation = turretTransform.rotation;
                // The aim point is the player's position at the turret's own height, so the turret
                // turns only about the vertical axis; it always tracks the player, whatever the
                // movement target.
                targetTransform.position = new Vector3(player.transform.position.x, turretTransform.position.y,
                player.transform.position.z);
                turretTransform.LookAt(targetTransform);
                Quaternion desiredRotation = turretTransform.rotation;
                turretTransform.rotation = Quaternion.Lerp(currentRotation, desiredRotation, navAgent.angularSpeed * Time.deltaTime);
            }

            // Fire resets the cooldown; otherwise the state falls back to Idle, which UpdateState
            // ignores once the enemy is dead.
            if (CanFire())
                Fire();
            else
                UpdateState(CharacterState.Idle);
        }
        #endregion
        protected override bool CanFire()
        {
            if (!base.CanFire())
                return false;

            if (fireTimer > 0f)
                return false;

            return true;
        }

        protected override void Fire()
        {
            base.Fire();
            fireTimer = fireRate;
        }

        /// <summary>
        /// Damage is scaled by the same level factor as health; for example, 4 at factor 1.5 gives
        /// 6.
        /// </summary>
        protected override float GetProjectileDamage()
        {
            return currentWeapon.weapon.damage * factor;
        }

        /// <summary>
        /// Runs once: it tells the spawner that an enemy died and disables the agent so the body
        /// stops pathing, while the visible death effects come from Destroyable.
        /// </summary>
        protected override void Die()
        {
            if (isDead) return;
            isDead = true;

            if (spawner != null)
                spawner.EnemyDead();

            if (navAgent != null)
                navAgent.enabled = false;
        }

        /// <summary>
        /// Levels 0 to 4 map to factors 0.8, 1, 1.2, 1.5 and 2; any other level uses 1.
        /// </summary>
        private float GetDefaultFactor(int level)
        {
            float factor = 1f;
            switch (level)
            {
                case 0: factor = 0.8f; break;
                case 1: factor = 1f; break;
                case 2: factor = 1.2f; break;
                case 3: factor = 1.5f; break;
                case 4: factor = 2f; break;
            }
            return factor;
        }

        private void PrepareTargets()
        {
            this.baseObject = GameObject.FindGameObjectWithTag("Base");
            this.player = GameObject.FindGameObjectWithTag("Player");
        }

        private void ConfirmTarget()
        {
            // Without both tagged objects there is no target, and DoMovementInput returns early
            // for that frame.
            if (baseObject == null || player == null)
            {
                target = null; return;
            }

            switch (enemyAI)
            {
                case EnemyAI.BASE_ONLY:

                    // BASE_ONLY sets the base once and keeps whatever target it already holds.
                    if (target == null && baseObject != null)
                    {
                        target = baseObject.transform;
                    }

                    break;

                case EnemyAI.DEFENSIVE:

                    // DEFENSIVE heads for the base until the enemy has taken any damage, meaning
                    // healthPercent is anything other than exactly 1, and then chases the player.
                    if (health != null && health.healthPercent != 1f)
                        target = player.transform;
                    else
                        target = baseObject.transform;

                    break;

                case EnemyAI.OFFENSIVE:

                    float baseDistance = float.MaxValue;
                    float playerDistance = float.MaxValue;

                    if (baseObject != null)
                        baseDistance = (transform.position - baseObject.transform.position).magnitude;
                    if (player != null)
                        playerDistance = (transform.position - player.transform.position).magnitude;

                    // OFFENSIVE takes the nearer of the two; on equal distance the player wins.
                    target = ((baseDistance < playerDistance) ? baseObject : player).transform;

                    break;
            }

            if (target != null)
                targetDistance = (target.transform.position - transform.position).magnitude;
        }
        #region SYSTEM FUNCTIONS
        private void OnPlayerRevived()
        {
            PrepareTargets();
        }

        private void OnDrawGizmos()
        {
            if (target != null)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(transform.position, target.transform.position);
            }
        }
        #endregion
    }
}
