// Stand-in for the Unity engine: UnityEngine.AudioSource; nothing is heard, it keeps its values.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
