// Stand-in for UnityEngine's Animator, AudioSource/AudioClip and ParticleSystem, written for Carbon's scripts; not
// Unity's code. Nothing is animated, heard or emitted: the animator is a store of parameters, and sources and particle
// systems only keep whether they are playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Parameters set by scripts; with no state machine, a trigger stays set until ResetTrigger.
    // Like Unity, a copy made by Instantiate starts with fresh parameters.
    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> bools;
        [NonSerialized] Dictionary<string, int> ints;
        [NonSerialized] Dictionary<string, float> floats;

        Dictionary<string, bool> Bools { get { return bools ??= new Dictionary<string, bool>(); } }
        Dictionary<string, int> Ints { get { return ints ??= new Dictionary<string, int>(); } }
        Dictionary<string, float> Floats { get { return floats ??= new Dictionary<string, float>(); } }

        public void SetBool(string name, bool value) { Bools[name] = value; }
        public bool GetBool(string name) { return Bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { Bools[name] = true; }
        public void ResetTrigger(string name) { Bools[name] = false; }
        public void SetInteger(string name, int value) { Ints[name] = value; }
        public int GetInteger(string name) { return Ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        public float GetFloat(string name) { return Floats.TryGetValue(name, out float v) ? v : 0f; }
    }

    public class AudioClip : Object { }

    // Plays from Play until Stop; a disabled source or inactive object plays nothing.
    public class AudioSource : Behaviour
    {
        float volumeValue = 1f;
        float pitchValue = 1f;
        [NonSerialized] bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        public float pitch { get { return pitchValue; } set { pitchValue = Mathf.Clamp(value, -3f, 3f); } }
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public void Play() { playing = isActiveAndEnabled; }
        public void Stop() { playing = false; }
    }

    // Play and Stop act on the child systems too, as Unity's do by default.
    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        public float startSize { get; set; } = 1f;
        public bool isPlaying { get { return playing; } }

        public void Play(bool withChildren = true) { Set(true, withChildren); }
        public void Stop(bool withChildren = true) { Set(false, withChildren); }

        void Set(bool play, bool withChildren)
        {
            if (!withChildren)
            {
                playing = play;
                return;
            }
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
                system.playing = play;
        }
    }
}
