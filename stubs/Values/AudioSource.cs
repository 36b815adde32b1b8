// Stand-in for the Unity engine: UnityEngine.AudioSource; nothing is heard, it keeps its values.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
