/*
 * Explodes on impact instead of hitting a single target. Every opposite-side Destroyable within
 * radius of the first contact loses damage, scaled down linearly with horizontal distance. An
 * optional explosion effect is then spawned at that point.
 */
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.Shooting.Manager;

namespace TeltaNix.Shooting.Weapon
{
    public class Shell : Projectile
    {
        public float radius;
        public Transform explosionEffect;

        protected override void OnCollisionEnter(Collision collision)
        {
            if (collision.contacts.Length > 0)
            {
                // The overlap is a 3D sphere, but the falloff below uses only the x and z of the
                // target's transform, and that distance must also fall inside radius.
                Collider[] hits = Physics.OverlapSphere(collision.contacts[0].point, radius);
                for (int i = 0; i < hits.Length; i++)
                {
                    Destroyable destroyable = hits[i].gameObject.GetComponent<Destroyable>();
                    if (destroyable != null && IsOpposite(destroyable.tag))
                    {
                        Vector2 dir = new Vector2(destroyable.transform.position.x, destroyable.transform.position.z) - new Vector2(collision.contacts[0].point.x, collision.contacts[0].point.z);
                        float distance = dir.magnitude;
                        if (distance < radius)
                        {
                            // Linear falloff: with radius 4, distance 1 and damage 40, the factor
                            // is 0.75 and the hit deals 30; a target at the centre takes full
                            // damage.
                            float factor = Mathf.Clamp01((radius - distance) / radius);
                            float hitDamage = factor * damage;
                            Debug.Log("turret damage is " + damage + ", hitdamage is " + hitDamage);
                            destroyable.ChangeHealth(-hitDamage);
                        }
                    }
                }

                if (explosionEffect != null)
                {
                    Transform trans = Instantiate(explosionEffect);
                    if (trans != null)
                    {
                        trans.position = collision.contacts[0].point;
                    }
                }
            }

            // A collision without contacts does no damage and spawns no effect, but the shell is
            // still destroyed.
            Destroy(this.gameObject);
        }
    }
}
