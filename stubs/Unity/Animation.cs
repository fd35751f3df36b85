// Stand-in for Unity (UnityEngine): Animator and ParticleSystem (they remember what they were told; nothing animates).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The state last told by Play or CrossFade (stand-in extra; tests read it).
        public string currentState { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => currentState = stateName;
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0) => currentState = stateName;
    }

    // Plays on awake and loops, as Unity's default system does, until stopped.
    public sealed class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        void OnEnable() => playing = true;
        // Both reach the systems below it too.
        public void Play() { playing = true; foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
    }
}
