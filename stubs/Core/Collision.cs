// Stand-in for the Unity engine: Collision, ContactPoint, Ray and RaycastHit.
namespace UnityEngine
{
    public class Collision
    {
        public GameObject gameObject => collider.gameObject;
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public struct Ray
    {
        private Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }

        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        /// <summary>
        /// Internal here, so scripts cannot read it, unlike Unity's public RaycastHit.distance
        /// property.
        /// </summary>
        internal float distance;
    }
}
