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

        /// <summary>Whether it is enabled on an active object.</summary>
        public bool isVisible
        {
            get { return _enabled && gameObject != null && gameObject.activeInHierarchy; }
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
            set
            {
                _material = value;
            }
        }

        public Material sharedMaterial
        {
            get { return _material; }
            set { _material = value; }
        }

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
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
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get<float>(name); }

        /// <summary>A trigger stays set until ResetTrigger (no state machine consumes it).</summary>
        public void SetTrigger(string name) { Set(name, true); }
        public void ResetTrigger(string name) { Set(name, false); }

        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public LightType type { get; set; } = LightType.Point;
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    /// <summary>Immediate-mode GUI: draws nothing (DrawTexture notes its texture in EngineHost.DrawnTextures); buttons are never pressed.</summary>
    public class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image) { EngineHost.DrawnTextures.Add(image); }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            font = other.font;
            fontSize = other.fontSize;
        }

        public Font font { get; set; }
        public int fontSize { get; set; }
    }

    /// <summary>The platform's social services; there are none, so showing achievements does nothing.</summary>
    public static class Social
    {
        public static void ShowAchievementsUI() { }
    }

    /// <summary>
    /// Stand-in for UnityEngine.Video.VideoPlayer, put in UnityEngine because its callers do not import
    /// UnityEngine.Video. Plays nothing: Play/Pause/Stop only set isPlaying and isPaused. As Unity's with its default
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

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
        }
    }
}
