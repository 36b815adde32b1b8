// Stand-in for the Unity engine: Collider and SphereCollider, both spheres here.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool enabledField = true;
        [NonSerialized] internal Vector3? lastCenter;

        public bool enabled { get => enabledField; set => enabledField = value; }

        public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>(true);

        internal override bool IsEnabled => enabledField;

        /// <summary>
        /// The sphere's radius in world units; 0.5 for a plain Collider.
        /// </summary>
        internal virtual float Radius => 0.5f;

        internal virtual Vector3 Center => transform.position;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override float Radius => radius;
    }
}
