/*
 * Handles the player's health display: it keeps the bar's fill in step with health, flashes the
 * hitFlash object for 0.08 seconds on damage, and holds the bar's world rotation fixed while the
 * player turns.
 */
using System.Collections;
using UnityEngine;

namespace TeltaNix.Shooting.Character
{
    public class PlayerHealth : Destroyable
    {
        public GameObject hitFlash;

        private Quaternion relativeRotation;

        private void Start()
        {
            if (hitFlash != null)
            {
                hitFlash.SetActive(false);
            }
            // healthMax is taken from the health value at Start, so the fill ratio starts at 1.
            healthMax = health;

            // The parent's starting local rotation is stored and then applied as a world rotation
            // in each LateUpdate, so the bar does not turn with the player.
            relativeRotation = healthBar.transform.parent.localRotation;
        }

        public void DisableHealthBar()
        {
            if (healthBar != null)
            {
                healthBar.gameObject.SetActive(false);
            }
        }

        public void EnableHealthBar()
        {
            if (healthBar != null)
            {
                healthBar.gameObject.SetActive(true);
            }
        }

        protected override void LateUpdate()
        {
            healthBar.transform.rotation = relativeRotation;
        }

        public override void ChangeHealth(float changeValue)
        {
            base.ChangeHealth(changeValue);

            if (healthFill != null)
            {
                // For example, 30 health out of 120 gives a fill of 0.25.
                healthFill.fillAmount = health / healthMax;
            }

            // Only a decrease triggers the flash; each hit starts its own coroutine.
            if (changeValue < 0)
            {
                StartCoroutine(PlayerHit());
            }
        }

        private IEnumerator PlayerHit()
        {
            if (hitFlash != null)
            {
                hitFlash.SetActive(true);
            }

            yield return new WaitForSeconds(0.08f);

            if (hitFlash != null)
            {
                hitFlash.SetActive(false);
            }
        }
    }
}
