// Stand-in for the Unity engine, written for this project: not the engine.
// Audio: what a source plays is recorded for the host (Engine.Played); no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1;

        public void PlayOneShot(AudioClip clip) => Engine.played.Add((this, clip, pitch));
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer holding the values of its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
