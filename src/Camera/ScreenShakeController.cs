using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Camera
{
    /// <summary>
    /// On the game camera: shakes it around its rest position.
    /// </summary>
    public class ScreenShakeController : Singleton<ScreenShakeController>
    {
        private Vector3 restPosition;
        private float shakeFactor;
        private float shakeTimer;
        private bool isDisabled;

        /// <summary>
        /// Offsets of up to factor for duration seconds; a new shake replaces the running one.
        /// position is where the shot came from and does not change the shake.
        /// </summary>
        public void DoShake(Vector3 position, float factor, float duration)
        {
            if (isDisabled)
            {
                return;
            }
            if (shakeTimer <= 0f)
            {
                restPosition = transform.position;
            }
            shakeFactor = factor;
            shakeTimer = duration;
        }

        /// <summary>
        /// Stops a running shake, puts the camera back and ignores later shakes.
        /// </summary>
        public void DisableShake()
        {
            isDisabled = true;
            if (shakeTimer > 0f)
            {
                shakeTimer = 0f;
                transform.position = restPosition;
            }
        }

        void Update()
        {
            if (shakeTimer > 0f)
            {
                shakeTimer -= Time.deltaTime;
                if (shakeTimer > 0f)
                {
                    transform.position = restPosition + Random.insideUnitSphere * shakeFactor;
                }
                else
                {
                    transform.position = restPosition;
                }
            }
        }
    }
}
