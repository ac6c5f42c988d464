// Stands in for the Unity 4 engine's AudioClip and AudioSource. No sound is played.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public void Play() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
