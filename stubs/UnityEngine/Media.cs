// Stand-in for the engine's API, written for this project: sprites, sound, particles and materials as values only.
// Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool enabled = true;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float time;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.GetValueOrDefault(property);
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }
}
