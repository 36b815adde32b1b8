// Stand-in for the Unity engine: UnityEngine.Physics, plain spheres and velocities.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private static (int, int) Key(Collider a, Collider b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add(Key(collider1, collider2));
            }
            else
            {
                ignored.Remove(Key(collider1, collider2));
            }
        }

        private static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.components)
            {
                if (c is Collider col && col.enabled && !col.destroyed && col.gameObject.activeInHierarchy)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Every collider counts as a sphere of its Center and Radius, unlike Unity, which
            // tests each collider's own shape.
            return Live().FindAll(c => Vector3.Distance(c.Center, position) <= c.Radius + radius).ToArray();
        }

        /// <summary>
        /// The nearest sphere along the ray within maxDistance; spheres the ray starts in are not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Live())
            {
                Vector3 m = ray.origin - c.Center;
                float b = Vector3.Dot(m, ray.direction);
                float k = m.sqrMagnitude - c.Radius * c.Radius;
                float disc = b * b - k;
                if (k <= 0f || b > 0f || disc < 0f)
                {
                    continue;
                }
                float t = -b - Mathf.Sqrt(disc);
                if (t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    Vector3 p = ray.GetPoint(t);
                    // Only point and distance are filled; collider, normal and transform stay
                    // default, unlike Unity, which sets them for the collider hit.
                    hitInfo = new RaycastHit { point = p, distance = t };
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Moves rigidbodies by their velocity, then sends OnCollisionEnter to both objects of each
        /// pair (one with a Rigidbody) that came to touch in this step. A collider with a Rigidbody
        /// is swept from where it was at the last step, so fast ones do not pass through.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                if (c is Rigidbody rb && !rb.isKinematic && !rb.destroyed && rb.gameObject.activeInHierarchy)
                {
                    // Velocity is never changed by gravity or by contacts, so bodies move straight
                    // on and pass through one another, unlike Unity, which applies gravity and
                    // pushes touching colliders apart.
                    rb.transform.position += rb.velocity * dt;
                }
            }
            List<Collider> colliders = Live();
            int n = colliders.Count;
            Vector3[] from = new Vector3[n], to = new Vector3[n];
            bool[] body = new bool[n];
            for (int i = 0; i < n; i++)
            {
                to[i] = colliders[i].Center;
                body[i] = colliders[i].attachedRigidbody != null;
                from[i] = body[i] && colliders[i].lastCenter.HasValue ? colliders[i].lastCenter.Value : to[i];
            }
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(int, int, float)> hits = new List<(int, int, float)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(body[i] || body[j]) || ignored.Contains(Key(a, b)))
                    {
                        continue;
                    }
                    float r = a.Radius + b.Radius;
                    if ((to[i] - to[j]).sqrMagnitude <= r * r)
                    {
                        now.Add(Key(a, b));
                    }
                    if (!touching.Contains(Key(a, b)) && Touch(to[i] - to[j] - (from[i] - from[j]), from[i] - from[j], r, out float t))
                    {
                        hits.Add((i, j, t));
                    }
                }
            }
            touching = now;
            for (int i = 0; i < n; i++)
            {
                colliders[i].lastCenter = to[i];
            }
            foreach (var (i, j, t) in hits)
            {
                Vector3 pa = Vector3.Lerp(from[i], to[i], t), pb = Vector3.Lerp(from[j], to[j], t);
                Collider a = colliders[i], b = colliders[j];
                Vector3 point = pa + (pb - pa) * (a.Radius / (a.Radius + b.Radius));
                Send(a, b, point);
                Send(b, a, point);
            }
        }

        /// <summary>
        /// Whether centres d0 + dv * t (t from 0 to 1) come within r; t is the first such time.
        /// </summary>
        private static bool Touch(Vector3 dv, Vector3 d0, float r, out float t)
        {
            t = 0f;
            float a = dv.sqrMagnitude, b = Vector3.Dot(d0, dv), c = d0.sqrMagnitude - r * r;
            if (c <= 0f)
            {
                return true;
            }
            float disc = b * b - a * c;
            if (a <= 0f || b >= 0f || disc < 0f)
            {
                return false;
            }
            t = (-b - Mathf.Sqrt(disc)) / a;
            return t <= 1f;
        }

        private static void Send(Collider self, Collider other, Vector3 point)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            Collision collision = new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = point } }
            };
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    // Only OnCollisionEnter is sent; unlike Unity there is no OnCollisionStay,
                    // OnCollisionExit or trigger message.
                    Messages.Send(c, "OnCollisionEnter", collision, true);
                }
            }
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}
