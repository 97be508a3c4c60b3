// Stand-in for the parts of Unity that draw, light, animate and show video, as the game's scripts use them:
// Renderer/SpriteRenderer/MeshRenderer, Material, Animator, Light, Canvas, CanvasGroup, GUI/GUIStyle,
// TextureFormat, Social and VideoPlayer (in UnityEngine itself, where its callers look for it: they have no
// `using UnityEngine.Video`). Written for this project from its callers. Nothing is drawn, lit, animated
// or shown: every member keeps the value it is given, so scripts and tests can read it back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal object _owner; // the renderer whose own copy this is

        public Material(Material source)
        {
            if (source != null)
            {
                color = source.color;
                mainTexture = source.mainTexture;
                name = source.name;
            }
        }

        internal Material()
        {
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    /// <summary>A renderer's enabled state (which the game uses to hide things), material and sorting.</summary>
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _material;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>The renderer's own material, made on first use (a clone gets its own copy).</summary>
        public Material material
        {
            get
            {
                if (_material == null) _material = new Material { _owner = this };
                else if (!ReferenceEquals(_material._owner, this)) _material = new Material(_material) { _owner = this };
                return _material;
            }
        }

        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Keeps the parameters and the last state played; no animation runs.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private object _parametersOwner;

        public float speed { get; set; } = 1f;

        /// <summary>The state last given to Play (null before).</summary>
        public string currentState { get; private set; }

        private Dictionary<string, object> Parameters
        {
            get
            {
                // A clone (Object.Instantiate copies fields) gets its own parameters.
                if (!ReferenceEquals(_parametersOwner, this))
                {
                    _parameters = new Dictionary<string, object>(_parameters);
                    _parametersOwner = this;
                }
                return _parameters;
            }
        }

        private T Get<T>(string name)
        {
            object v;
            return name != null && Parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        private void Set(string name, object value)
        {
            if (name != null) Parameters[name] = value;
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public bool GetBool(string name) { return Get<bool>(name); }

        public void Play(string stateName) { currentState = stateName; }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>Immediate-mode GUI: draws nothing (DrawTexture notes its texture in EngineHost.DrawnTextures).</summary>
    public class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { EngineHost.DrawnTextures.Add(image); }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
    }

    /// <summary>The platform's social services; there are none, so showing achievements does nothing.</summary>
    public static class Social
    {
        public static void ShowAchievementsUI() { }
    }

    /// <summary>
    /// Stand-in for UnityEngine.Video.VideoPlayer, put in UnityEngine because its callers do not import
    /// UnityEngine.Video. Plays nothing: Play/Pause only set isPlaying and isPaused. As Unity's with its default
    /// playOnAwake, it starts playing when it is enabled (its object shown).
    /// </summary>
    public sealed class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        internal override void EngineEnable()
        {
            Play();
        }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPlaying = false;
            isPaused = true;
        }
    }
}
