// Stand-in for the Unity engine: UnityEngine.ParticleSystem; nothing is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
