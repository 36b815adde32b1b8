/*
 * Tracks a health value for a hittable object. ChangeHealth applies damage or healing, updates the
 * fill bar and the health-based status effects, plays a hit sound, and calls Die once health
 * reaches zero. Die does its work only once: it plays a death sound, hides the bar, spawns
 * effects, and can scatter child meshes with physics, sink the object and drop an item. It then
 * destroys the object after destroyWaitTime.
 */
using TeltaNix.Effect;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TeltaNix.Shooting.Character
{
    /// <summary>
    /// One health stage: its effects are shown while the health fraction is at or below threshold,
    /// and active records whether they are currently shown.
    /// </summary>
    [System.Serializable]
    public class HealthStatus
    {
        public float threshold;
        public GameObject[] effects;
        public bool active;
    }
    public class Destroyable : Hittable
    {
        [Header("Health")]
        public float health = 10;
        /// <summary>
        /// Full health. Start copies the inspector health into it, and the setters reset it, so
        /// healthPercent is measured against the latest total.
        /// </summary>
        protected float healthMax = 10;

        public RectTransform healthBar;
        public Image healthFill;
        public HealthStatus[] statuses;

        [Header("Audio")]
        public AudioSource audioSource;
        public AudioClip[] hitAudioClips;
        public AudioClip[] deathAudioClips;

        [Header("Death Effect")]
        public Transform deathEffect;
        public bool explodeWhenDeath;
        public float explodeForce = 50f;
        public bool sinkAfterDeath = true;
        public float destroyWaitTime = 1f;
        internal bool isDead;

        [Header("Drops")]
        public int bonus;
        public Transform[] itemDrops;
        public float dropOffset = 1f;
        [Range(0f, 1f)]
        public float dropChance = 0.5f;

        /// <summary>
        /// Fraction of full health; for example, 3 of 10 gives 0.3.
        /// </summary>
        public float healthPercent => health / healthMax;

        private void Start()
        {
            healthMax = health;
        }

        protected virtual void LateUpdate()
        {
            // Turns the bar to the camera's rotation every frame so that it faces the viewer.
            if (healthBar != null && UnityEngine.Camera.main != null)
            {
                healthBar.transform.rotation = UnityEngine.Camera.main.transform.rotation;
            }
        }

        public virtual void SetHealth(float health)
        {
            this.health = health;
            this.healthMax = health;
        }

        /// <summary>
        /// Scales current health and makes the result the new maximum; a factor of 1.5 on 10 gives
        /// 15 of 15.
        /// </summary>
        public virtual void SetHealthWithFactor(float factor)
        {
            health *= factor;
            healthMax = health;
        }

        /// <summary>
        /// Negative values damage and positive ones heal. There is no clamp, so health can rise
        /// above healthMax or fall below zero. The hit sound plays only for damage that leaves the
        /// object alive.
        /// </summary>
        public virtual void ChangeHealth(float changeValue)
        {
            health += changeValue;
            if (healthFill != null)
            {
                healthFill.fillAmount = health / healthMax;
            }
            FlashEffect();
            UpdateEffects();
            if (health <= 0)
            {
                Die();
            }
            else
            {
                if (changeValue < 0 && audioSource != null && hitAudioClips.Length > 0)
                {
                    audioSource.clip = hitAudioClips[Random.Range(0, hitAudioClips.Length)];
                    audioSource.Play();
                }
            }
        }

        /// <summary>
        /// The hit effect at the contact point is skipped when this change killed the object.
        /// </summary>
        public virtual void ChangeHealth(float changeValue, ContactPoint hitPoint)
        {
            ChangeHealth(changeValue);
            if (!isDead)
                HitEffect(hitPoint);
        }

        /// <summary>
        /// isDead makes the whole sequence run once, even if damage keeps arriving.
        /// </summary>
        public virtual void Die()
        {
            if (!isDead)
            {
                isDead = true;

                if (audioSource != null && deathAudioClips.Length > 0)
                {
                    audioSource.clip = deathAudioClips[Random.Range(0, deathAudioClips.Length)];
                    audioSource.Play();
                }
                if (healthBar != null)
                {
                    healthBar.gameObject.SetActive(false);
                }
                if (deathEffect)
                {
                    Transform effect = Instantiate(deathEffect);
                    effect.transform.position = transform.position;
                    Destroy(effect.gameObject, 5f);
                }
                if (explodeWhenDeath)
                {
                    Renderer[] meshRend = gameObject.GetComponentsInChildren<Renderer>();
                    foreach (Renderer mesh in meshRend)
                    {
                        // Each renderer's object gets its own rigidbody and is pushed by an
                        // impulse from a point jittered within 0.5 units of the centre; it then
                        // fades and sinks on its own.
                        Rigidbody rb = mesh.gameObject.AddComponent<Rigidbody>();
                        if (rb != null)
                        {
                            rb.isKinematic = false;
                            rb.AddExplosionForce(explodeForce, transform.position + Random.insideUnitSphere * 0.5f, 1, 0.3f, ForceMode.Impulse);
                            mesh.gameObject.AddComponent<MeshRendererFadeBlack>();
                            mesh.gameObject.AddComponent<ObjectSink>();
                        }
                    }
                }
                if (sinkAfterDeath)
                {
                    // Colliders are switched off so that the sinking body stops blocking or taking
                    // hits.
                    Collider[] cols = GetComponentsInChildren<Collider>();
                    foreach (Collider col in cols)
                        col.enabled = false;

                    gameObject.AddComponent<ObjectSink>();
                }
                // Random.value lies between 0 and 1, so a dropChance of 0.5 drops an item about
                // half the time and 0 never drops one.
                if (itemDrops.Length > 0 && Random.value < dropChance)
                {
                    Transform itemDrop = Instantiate(itemDrops[Random.Range(0, itemDrops.Length)],
                        transform.position + Vector3.up * dropOffset, transform.rotation);
                    itemDrop.gameObject.SetActive(true);
                }
                bl_MiniMapItem mapItem = GetComponent<bl_MiniMapItem>();
                if (mapItem != null)
                {
                    mapItem.DestroyItem(false);
                }

                if (destroyWaitTime > 0f)
                    Invoke("Deactivate", destroyWaitTime);
            }
        }

        /// <summary>
        /// Switches each status on when the fraction falls to its threshold and off again when
        /// healing lifts it above; the active flag stops the effects from being toggled on every
        /// call. For example, with threshold 0.5, health 4 of 10 gives 0.4, so the effects turn on.
        /// </summary>
        private void UpdateEffects()
        {
            float healthPercent = health / healthMax;
            foreach (var status in statuses)
            {
                if (healthPercent <= status.threshold && status.active == false)
                {
                    status.active = true;
                    foreach (var item in status.effects)
                        item.SetActive(true);
                }
                else if (healthPercent > status.threshold && status.active)
                {
                    status.active = false;
                    foreach (var item in status.effects)
                        item.SetActive(false);
                }
            }
        }

        void Deactivate()
        {
            Destroy(gameObject);
        }
    }
}
