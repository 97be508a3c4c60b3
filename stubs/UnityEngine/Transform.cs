// Stand-in for Unity's UnityEngine.Transform and UnityEngine.RectTransform,
// written for this project from its callers, not Unity's source.
// No rotation: world position = parent's world position + parent's world scale * local position.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent/child tree of local position and scale, working out world values by walking
    /// up the parents; SetParent also moves the object into or out of the scene and activates or
    /// deactivates it when its place in the hierarchy changes that.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Vector3 _localScale = new Vector3(1f, 1f, 1f);
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : InverseScale(value - _parent.position, _parent.WorldScale); }
        }

        /// <summary>Scale in the world (Unity's lossyScale, without rotation).</summary>
        internal Vector3 WorldScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.WorldScale, _localScale); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            return this.position + Vector3.Scale(WorldScale, position);
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        private static Vector3 InverseScale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        // ---- hierarchy -----------------------------------------------------

        /// <summary>Setting the parent keeps the world position, like SetParent(value, true).</summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, null) || parent._destroyed) parent = null;
            if (parent == _parent) return;
            for (var p = parent; p != null; p = p._parent)
                if (p == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                    return;
                }
            bool wasActive = _gameObject.activeInHierarchy;
            Vector3 worldPos = position, worldScale = WorldScale;
            if (_parent != null) _parent._children.Remove(this);
            _parent = parent;
            if (parent != null) parent._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                _localScale = parent == null ? worldScale : InverseScale(worldScale, parent.WorldScale);
            }
            bool inScene = parent == null ? _gameObject._inScene : parent._gameObject._inScene;
            if (inScene && !_gameObject._inScene) EngineHost.AddToScene(_gameObject);
            else if (!inScene && _gameObject._inScene) EngineHost.RemoveFromScene(_gameObject);
            bool isActive = _gameObject.activeInHierarchy;
            if (wasActive && !isActive) GameObject.Deactivate(_gameObject);
            else if (!wasActive && isActive) GameObject.Activate(_gameObject);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        /// <summary>A direct child by name (inactive ones too); "a/b" walks down a path.</summary>
        public Transform Find(string name)
        {
            if (name == null) return null;
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t._children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>Old name of Find.</summary>
        public Transform FindChild(string name)
        {
            return Find(name);
        }

        /// <summary>
        /// This walks a copy of the children taken at the call, so a child reparented during the
        /// loop is still visited, unlike Unity's enumerator, which reads children by index as it
        /// goes.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// Unlike Unity's RectTransform, this stub has no anchors, pivot, sizeDelta or rect; it adds
    /// nothing to Transform.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }
    }
}
