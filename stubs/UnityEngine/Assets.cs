// Stand-in for Unity's asset classes Texture, Texture2D, Sprite, AudioClip and Font (TextureFormat is in Rendering.cs),
// written for this project from its callers, not Unity's source. They keep their values and draw or sound nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        internal Texture()
        {
        }

        public virtual int width { get { return _width; } }
        public virtual int height { get { return _height; } }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < _width && y < _height) _pixels[y * _width + x] = color;
        }

        public void Apply()
        {
        }

        /// <summary>There is no screen to read: the pixels stay as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D _texture;
        internal Rect _rect;
        internal Vector2 _pivot;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { _texture = texture, _rect = rect, _pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Length in seconds of a clip that Resources.Load makes up for a missing path.</summary>
        internal const float PlaceholderLength = 1f;

        private readonly float _length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            _length = length;
        }

        /// <summary>Seconds.</summary>
        public float length { get { return _length; } }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
