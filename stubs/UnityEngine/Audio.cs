// Stand-in for Unity's AudioSource, AudioClip and AudioMixer (UnityEngine, UnityEngine.Audio): no sound, plays recorded; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayedClip { get; private set; }

        public void Play()
        {
            if (!enabled) { Console.WriteLine("[Audio] cannot play a disabled AudioSource"); return; }
            isPlaying = true;
            lastPlayedClip = clip;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> parameters { get; } = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
