/*
 * Moves its GameObject to a waypoint with iTween and calls back when the move ends. Route tweens
 * position and rotation together with the same easing and duration, and takes its completion from
 * the rotation tween. LookRoute moves while turning to face a target transform. The callback is
 * held in one field, so only the latest call's callback runs.
 */
using System;
using UnityEngine;

namespace TeltaNix.Utils
{
    public class Router : MonoBehaviour
    {
        private Action callback;
        public void Route(Transform waypoint, float duration = 2, Action callback = null)
        {
            this.callback = callback;

            iTween.MoveTo(gameObject, iTween.Hash(
                "time", duration,
                "easeType", iTween.EaseType.easeInOutExpo,
                "position", waypoint.position));

            // Both tweens share duration and easing and end together, so completing the rotation
            // marks arrival.
            iTween.RotateTo(gameObject, iTween.Hash(
                "time", duration,
                "easeType", iTween.EaseType.easeInOutExpo,
                "rotation", waypoint.rotation.eulerAngles,
                "oncomplete", "OnRouteCompleted",
                "oncompletetarget", gameObject));
        }

        public void LookRoute(Transform waypoint, Transform target, float duration = 2, Action callback = null)
        {
            this.callback = callback;

            iTween.MoveTo(gameObject, iTween.Hash(
            "time", duration,
            "easeType", iTween.EaseType.easeInOutExpo,
            "position", waypoint.position,
            "looktarget", target,
            "oncomplete", "OnRouteCompleted",
            "oncompletetarget", gameObject));
        }

        /// <summary>
        /// iTween calls this by name on the object given as oncompletetarget.
        /// </summary>
        void OnRouteCompleted()
        {
            if(callback != null)
            {
                callback();
            }
        }
    }
}
