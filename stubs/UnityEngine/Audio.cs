// Stands in for the Unity 4 engine's AudioClip and AudioSource. No sound is played; a clip "plays" for its length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float start, pausedAt = -1;
        bool playing;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;

        public bool isPlaying => playing && clip != null && (loop || Time.time < start + clip.length);
        public void Play()
        {
            start = Time.time - (pausedAt >= 0 ? pausedAt : 0);
            pausedAt = -1;
            playing = true;
        }
        public void Stop() { playing = false; pausedAt = -1; }
        public void Pause()
        {
            if (isPlaying) pausedAt = Time.time - start;
            playing = false;
        }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
