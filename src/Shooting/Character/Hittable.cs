using System.Collections;
using UnityEngine;

namespace TeltaNix.Shooting.Character
{
    /// <summary>
    /// Something a bullet can hit: shows a hit effect at the contact point and flashes white.
    /// </summary>
    public class Hittable : MonoBehaviour
    {
        [Header("Hit Effect")]
        public Transform hitEffect;
        public float hitEffectTime = 1f;
        public float flashTime = 0.1f;

        private bool isFlashing;

        /// <summary>
        /// Nothing shows when no hitEffect prefab is set.
        /// </summary>
        public virtual void HitEffect(ContactPoint contact)
        {
            if (hitEffect != null)
            {
                Transform effect = Instantiate(hitEffect, contact.point, Quaternion.identity);
                Destroy(effect.gameObject, hitEffectTime);
            }
        }

        /// <summary>
        /// A flash while one is running is skipped, so the colours put back are the real ones.
        /// </summary>
        public virtual void FlashEffect()
        {
            if (!isFlashing)
            {
                StartCoroutine(Flash());
            }
        }

        private IEnumerator Flash()
        {
            isFlashing = true;
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            Color[] colors = new Color[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                colors[i] = renderers[i].material.color;
                renderers[i].material.color = Color.white;
            }

            yield return new WaitForSeconds(flashTime);

            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.color = colors[i];
            }
            isFlashing = false;
        }
    }
}
