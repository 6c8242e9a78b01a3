// Stand-in for Unity's particle systems: no particles are drawn; play state and main-module settings are kept.
namespace UnityEngine
{
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

    // As in Unity, adding a particle system also adds its renderer.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        bool _playing, _prewarm;
        ParticleSystemScalingMode _scalingMode = ParticleSystemScalingMode.Local;

        public MainModule main { get { return new MainModule(this); } }

        // Like Unity, Play reaches the child systems too.
        public void Play()
        {
            foreach (var s in GetComponentsInChildren<ParticleSystem>()) s._playing = true;
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public bool prewarm { get { return _system._prewarm; } set { _system._prewarm = value; } }

            public ParticleSystemScalingMode scalingMode { get { return _system._scalingMode; } set { _system._scalingMode = value; } }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }
}
