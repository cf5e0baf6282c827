// Stand-in for UnityEngine.ParticleSystem: remembers whether it was told to play and its settings; no particles exist.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float duration = 5f;

        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = Color.white;

        public MainModule main { get { return new MainModule(this); } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Clear, Emit and Simulate do nothing here; in Unity they remove, spawn or advance
        /// particles.
        /// </summary>
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren, bool restart) { }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }
        }
    }
}
