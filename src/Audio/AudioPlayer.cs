/*
 * Plays one-shot sounds through the AudioSource required on this object. The instance is kept
 * across scene loads, and the volume-only PlaySFX plays buttonClip.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Audio
{
    /// <summary>
    /// Plays the UI sounds; kept across scenes.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : Singleton<AudioPlayer>
    {
        public AudioClip buttonClip;

        private AudioSource audioSource;

        protected override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(gameObject);

            audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Plays the button sound.
        /// </summary>
        public void PlaySFX(float volume)
        {
            PlaySFX(buttonClip, volume);
        }

        public void PlaySFX(AudioClip clip, float volume)
        {
            // PlayOneShot plays over any sound already playing on this source instead of stopping
            // it.
            audioSource.PlayOneShot(clip, volume);
        }
    }
}
