// Stand-in for Unity's Camera as the game's scripts use it: Camera.main, orthographicSize and depth, and the
// conversions between screen pixels and the world for an orthographic camera looking along +z.
// Written for this project from its callers. The centre of the screen (Screen.width/2, Screen.height/2)
// shows the camera's x,y; one world unit is Screen.height / (2 * orthographicSize) pixels; a screen point's
// ray starts at the camera's z and points along +z. Nothing is drawn.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>Half the height of the view in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        public float depth { get; set; }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The enabled camera on an active object tagged "MainCamera" (the first in scene order), or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.SceneObjects())
                {
                    if (go._destroyed || go._tag != "MainCamera" || !go.activeInHierarchy) continue;
                    foreach (var c in go._components)
                    {
                        var cam = c as Camera;
                        if (!ReferenceEquals(cam, null) && !cam._destroyed && cam.enabled) return cam;
                    }
                }
                return null;
            }
        }

        private float PixelsPerUnit
        {
            get
            {
                float size = orthographicSize;
                return size == 0f ? 1f : Screen.height / (2f * size);
            }
        }

        /// <summary>Screen pixels (z: distance in front of the camera) to the world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = PixelsPerUnit;
            return new Vector3(cam.x + (position.x - Screen.width * 0.5f) / k,
                               cam.y + (position.y - Screen.height * 0.5f) / k,
                               cam.z + position.z);
        }

        /// <summary>The world to screen pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = PixelsPerUnit;
            return new Vector3(Screen.width * 0.5f + (position.x - cam.x) * k,
                               Screen.height * 0.5f + (position.y - cam.y) * k,
                               position.z - cam.z);
        }

        /// <summary>The ray through a screen point: from the camera's plane along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(p, new Vector3(0f, 0f, 1f));
        }
    }
}
