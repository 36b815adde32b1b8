// Stand-in for the Unity engine: UnityEngine.Camera; nothing is rendered, it keeps its values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera", or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                return cameras.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
            }
        }
    }
}
