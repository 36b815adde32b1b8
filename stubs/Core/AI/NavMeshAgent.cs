// Stand-in for the Unity engine: UnityEngine.AI.NavMeshAgent, walking straight to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public bool isStopped { get; set; }
        public Vector3 destination { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        /// <summary>
        /// Each frame, unless stopped: a step toward the destination on x / z at speed, facing
        /// the way it goes.
        /// </summary>
        internal void Step(float dt)
        {
            if (isStopped)
            {
                return;
            }
            Vector3 pos = transform.position;
            Vector3 to = new Vector3(destination.x - pos.x, 0f, destination.z - pos.z);
            float distance = to.magnitude;
            if (distance < 0.0001f)
            {
                return;
            }
            Vector3 dir = to / distance;
            float step = Mathf.Min(speed * dt, distance);
            transform.position = pos + dir * step;
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
