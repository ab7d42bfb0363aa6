// Stand-in for the Unity engine's media, effect and asset types. Nothing is drawn or heard:
// what is played is recorded for the host to print.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public static Color black => new Color { a = 1 };
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Animator : Behaviour
    {
        /// <summary>Each state played and trigger set, in order.</summary>
        public readonly List<string> played = new List<string>();

        public void Play(string stateName, int layer, float normalizedTime) => played.Add(stateName);
        public void SetTrigger(string name) => played.Add(name);
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip heard, in order; a silent source adds nothing.</summary>
        public static readonly List<AudioClip> heard = new List<AudioClip>();
        public float volume = 1;

        public void PlayOneShot(AudioClip clip)
        {
            if (volume > 0 && enabled && gameObject.activeInHierarchy)
                heard.Add(clip);
        }
    }

    /// <summary>Plays once enabled: a looping system until stopped, another for its duration.</summary>
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 5;
        bool playing;
        double start;

        bool alive => playing && (loop || Engine.time - start < duration - 1e-6);
        IEnumerable<ParticleSystem> children => Engine.objects
            .Where(g => g != gameObject && g.IsUnder(gameObject)).Select(g => g.GetComponent<ParticleSystem>()).Where(p => p != null);

        internal override void Activate()
        {
            awake = true;
            playing = true;
            start = Engine.time;
        }

        public bool IsAlive(bool withChildren = true) => alive || withChildren && children.Any(p => p.alive);

        public void Stop(bool withChildren = true)
        {
            playing = false;
            if (withChildren)
                foreach (var p in children)
                    p.playing = false;
        }
    }
}
