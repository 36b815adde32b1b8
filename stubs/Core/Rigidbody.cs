// Stand-in for the Unity engine: UnityEngine.Rigidbody, moved by its velocity (no gravity).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        /// <summary>
        /// A kick of the velocity away from the explosion point (lowered by upwardsModifier), as an
        /// impulse on a unit mass.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 dir = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            velocity += dir * explosionForce;
        }
    }

    public enum ForceMode
    {
        Impulse = 1
    }
}
