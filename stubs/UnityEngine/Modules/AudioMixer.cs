// Stand-in for UnityEngine.Audio.AudioMixer: keeps the values of its exposed parameters; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer() { }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }

        // A parameter never set reads 0 (0 dB, full volume).
        public bool GetFloat(string name, out float value)
        {
            if (!values.TryGetValue(name, out value)) value = 0f;
            return true;
        }
    }
}
