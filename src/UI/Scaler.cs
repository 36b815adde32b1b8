/*
 * Each time the object is enabled, starts an endless iTween ping-pong between its current scale
 * and targetScale, each leg taking duration seconds.
 */
using UnityEngine;

namespace TeltaNix.UI
{
    public class Scaler : MonoBehaviour
    {
        public Vector3 targetScale;
        public float duration = 1;

        void OnEnable()
        {
            iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale, "time", duration, "looptype", iTween.LoopType.pingPong));
        }
    }
}
