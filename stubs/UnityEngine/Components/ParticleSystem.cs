// Stand-in for UnityEngine.ParticleSystem (Unity engine): playing state only; alive while playing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startRotation { get; set; }

        ParticleSystem[] Group(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true) { foreach (var p in Group(withChildren)) p.isPlaying = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Group(withChildren)) p.isPlaying = false; }
        /// <summary>
        /// False once stopped here; Unity keeps it true while particles remain.
        /// </summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var p in Group(withChildren)) if (p.isPlaying) return true;
            return false;
        }
    }
}
