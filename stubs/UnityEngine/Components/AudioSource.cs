// Stand-in for UnityEngine.AudioSource (Unity engine): keeps clip, volume, loop and time; plays silently until stopped or paused.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        // No sound runs out here: a clip plays until Stop or Pause.
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; paused = false; }
        public void PlayDelayed(float delay) => Play();
        public void Stop() { isPlaying = false; paused = false; time = 0f; }
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { if (paused) isPlaying = true; paused = false; }
    }
}
