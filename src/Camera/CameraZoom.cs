/*
 * Tweens the orthographic size of the camera on this object. Zoom starts an iTween value tween,
 * each frame's value is written to the camera, and the stored callback runs when the tween ends.
 * Awake must cache the camera before the first update arrives.
 */
using System;
using UnityEngine;

namespace TeltaNix.Camera
{
    /// <summary>
    /// On the game camera: tweens its orthographic size.
    /// </summary>
    public class CameraZoom : MonoBehaviour
    {
        private Action callback;
        private UnityEngine.Camera zoomCamera;

        void Awake()
        {
            zoomCamera = GetComponent<UnityEngine.Camera>();
        }

        /// <summary>
        /// iTween calls OnZoomUpdate and OnZoomComplete by name.
        /// </summary>
        public void Zoom(float from, float to, float time, Action callback)
        {
            // Kept in a field because iTween calls back only by method name, so a later Zoom
            // replaces it.
            this.callback = callback;
            iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", time, "onupdate", "OnZoomUpdate", "oncomplete", "OnZoomComplete"));
        }

        private void OnZoomUpdate(object value)
        {
            zoomCamera.orthographicSize = (float)value;
        }

        private void OnZoomComplete()
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
