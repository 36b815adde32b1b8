/*
 * Damages one target on collision and then removes itself. Setup retags the projectile with its
 * shooter's side and stores the damage. On impact, a Destroyable of the opposite side loses that
 * damage at the first contact point. Anything else with a Hittable in its parents only shows a hit
 * effect.
 */
using System;
using UnityEngine;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Manager;
using TeltaNix.Shooting.Weapon;

namespace TeltaNix.Shooting.Weapon
{
    public class Projectile : MonoBehaviour
    {
        protected float damage;

        public virtual void Setup(string tag, float damage)
        {
            // The projectile's own tag decides which targets IsOpposite accepts.
            this.tag = tag;
            this.damage = damage;
        }

        protected virtual void OnCollisionEnter(Collision collision)
        {
            Destroyable destroyable = collision.gameObject.GetComponent<Destroyable>();
            if (destroyable != null && IsOpposite(destroyable.tag))
            {
                destroyable.ChangeHealth(-damage, collision.contacts[0]);
            }
            else
            {
                Hittable hittable = collision.gameObject.GetComponentInParent<Hittable>();
                if (hittable != null)
                {
                    hittable.HitEffect(collision.contacts[0]);
                }
            }

            // Destroyed on every collision, whether or not anything was damaged.
            Destroy(this.gameObject);
        }

        protected virtual bool IsOpposite(string targetTag)
        {
            // Player shots hurt only Enemy targets; Enemy shots hurt Player or Base; a projectile
            // with any other tag hurts nothing.
            if (this.gameObject.CompareTag("Player") && targetTag.Equals("Enemy"))
            {
                return true;
            }
            else if (this.gameObject.CompareTag("Enemy"))
            {
                if (targetTag.Equals("Player") || targetTag.Equals("Base"))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
