// Stand-in for Unity's 3D physics queries as the game's scripts use them: Ray, RaycastHit, Bounds,
// Collider and BoxCollider, Physics.Raycast, and the trigger messages (OnTriggerEnter/Stay/Exit).
// Written for this project from its callers. There is no rotation and no simulation: a box collider is
// an axis-aligned box from its transform's position and world scale; a raycast returns the nearest
// enabled collider on an active scene object that the ray enters (not one it starts inside); the frame
// loop runs Physics.Step before Update (see EnsureHooked) to send trigger messages when bounds start, keep or stop overlapping.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        /// <summary>A ray from origin along direction (normalized).</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = Normalized(direction);
        }

        public Vector3 origin
        {
            get { return _origin; }
        }

        public Vector3 direction
        {
            get { return _direction; }
        }

        public Vector3 GetPoint(float distance)
        {
            return new Vector3(_origin.x + _direction.x * distance, _origin.y + _direction.y * distance, _origin.z + _direction.z * distance);
        }

        internal static Vector3 Normalized(Vector3 v)
        {
            float m = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return m > 1e-5f ? new Vector3(v.x / m, v.y / m, v.z / m) : new Vector3(0f, 0f, 0f);
        }

        public override string ToString()
        {
            return "Origin: " + _origin + ", Dir: " + _direction;
        }
    }

    public struct RaycastHit
    {
        internal Collider _collider;
        internal Vector3 _point;
        internal float _distance;

        public Transform transform { get { return _collider == null ? null : _collider.transform; } }
        public Vector3 point { get { return _point; } }
    }

    /// <summary>An axis-aligned box.</summary>
    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            _extents = new Vector3(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f);
        }

        public Vector3 center { get { return _center; } }

        public Vector3 min { get { return new Vector3(_center.x - _extents.x, _center.y - _extents.y, _center.z - _extents.z); } }
        public Vector3 max { get { return new Vector3(_center.x + _extents.x, _center.y + _extents.y, _center.z + _extents.z); } }

        /// <summary>Whether the boxes share some volume (touching faces are not enough).</summary>
        internal bool Overlaps(Bounds other)
        {
            Vector3 a = min, b = max, c = other.min, d = other.max;
            return a.x < d.x && b.x > c.x && a.y < d.y && b.y > c.y && a.z < d.z && b.z > c.z;
        }

        /// <summary>Whether the ray meets the box; distance is where it enters (negative when it starts inside).</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 o = ray.origin, dir = ray.direction, lo = min, hi = max;
            distance = 0f;
            if (!Slab(o.x, dir.x, lo.x, hi.x, ref tmin, ref tmax)) return false;
            if (!Slab(o.y, dir.y, lo.y, hi.y, ref tmin, ref tmax)) return false;
            if (!Slab(o.z, dir.z, lo.z, hi.z, ref tmin, ref tmax)) return false;
            if (tmax < 0f) return false;
            distance = tmin;
            return true;
        }

        private static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            if (t1 > tmin) tmin = t1;
            if (t2 < tmax) tmax = t2;
            return tmin <= tmax;
        }

        public override string ToString()
        {
            return "Center: " + _center + ", Extents: " + _extents;
        }
    }

    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // As in Unity, a disabled collider leaves its overlaps at once (no OnTriggerExit): enabled again, even
            // before the next step, it enters them anew.
            set
            {
                if (_enabled && !value) Physics.Forget(this);
                _enabled = value;
            }
        }

        public bool isTrigger { get; set; }

        /// <summary>The world box (a point at the transform for a plain Collider).</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal override void EngineAwake()
        {
            Physics.EnsureHooked();
        }

        /// <summary>Enabled, on an active scene object, not destroyed.</summary>
        internal bool Live
        {
            get { return !_destroyed && _enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float d;
            if (!Live || !bounds.IntersectRay(ray, out d) || d < 0f || d > maxDistance) return false;
            hitInfo._collider = this;
            hitInfo._distance = d;
            hitInfo._point = ray.GetPoint(d);
            return true;
        }
    }

    /// <summary>A box of `size` around `center` (both local), scaled by the transform's world scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.WorldScale, p = transform.position, c = center, z = size;
                return new Bounds(new Vector3(p.x + c.x * s.x, p.y + c.y * s.y, p.z + c.z * s.z),
                                  new Vector3(z.x * s.x, z.y * s.y, z.z * s.z));
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in AllColliders())
            {
                RaycastHit h;
                if (!c.Raycast(ray, out h, maxDistance)) continue;
                if (!found || h._distance < hitInfo._distance)
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        /// <summary>Every live collider of the scene, in scene order.</summary>
        internal static List<Collider> AllColliders()
        {
            var list = new List<Collider>();
            foreach (var go in EngineHost.SceneObjects())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                foreach (var comp in go._components)
                {
                    var c = comp as Collider;
                    if (!ReferenceEquals(c, null) && c.Live) list.Add(c);
                }
            }
            return list;
        }

        // ---- triggers ------------------------------------------------------

        private struct Pair : IEquatable<Pair>
        {
            public Collider Trigger, Other;
            // Unordered: the same two colliders are the same pair.
            public bool Equals(Pair p)
            {
                return (ReferenceEquals(Trigger, p.Trigger) && ReferenceEquals(Other, p.Other))
                    || (ReferenceEquals(Trigger, p.Other) && ReferenceEquals(Other, p.Trigger));
            }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Trigger)
                     ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Other);
            }
        }

        // Overlapping pairs found by the last Step, in scene order.
        private static List<Pair> s_touching = new List<Pair>();

        private static bool s_hooked, s_resetHooked;

        /// <summary>
        /// Puts Step in the frame loop (EngineHost.RunFrame runs it before Update, where Unity runs its physics);
        /// done when the first collider wakes, and again after each EngineHost.Reset (which raises Resetting).
        /// </summary>
        internal static void EnsureHooked()
        {
            if (!s_resetHooked)
            {
                EngineHost.Resetting += Reset;
                s_resetHooked = true;
            }
            s_hooked = true;
        }

        /// <summary>The frame's physics step, once a collider has woken.</summary>
        internal static void FixedStep()
        {
            if (s_hooked) Step();
        }

        /// <summary>Drops the collider's overlaps without OnTriggerExit (it was disabled).</summary>
        internal static void Forget(Collider collider)
        {
            // A new list: a trigger message may disable a collider while Step walks the current one.
            s_touching = s_touching.FindAll(p => !ReferenceEquals(p.Trigger, collider) && !ReferenceEquals(p.Other, collider));
        }

        /// <summary>Forgets every overlap and the hook (the engine is being reset).</summary>
        internal static void Reset()
        {
            s_touching = new List<Pair>();
            s_hooked = false;
        }

        /// <summary>
        /// One physics step, run by the frame loop before Update: for each trigger collider and each other live
        /// collider on another object, OnTriggerEnter(Collider) when their boxes start to overlap, OnTriggerStay
        /// while they still do, OnTriggerExit when they stop. Both objects' MonoBehaviours get the message
        /// (disabled ones too, as in Unity), with the other collider as argument. A pair whose collider was
        /// disabled, deactivated or destroyed is dropped without OnTriggerExit.
        /// </summary>
        internal static void Step()
        {
            var colliders = AllColliders();
            var now = new List<Pair>();
            var seen = new HashSet<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var a = colliders[i];
                if (!a.isTrigger) continue;
                Bounds ab = a.bounds;
                for (int j = 0; j < colliders.Count; j++)
                {
                    var b = colliders[j];
                    if (i == j || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    // Two triggers make one pair.
                    if (b.isTrigger && j < i) continue;
                    if (!ab.Overlaps(b.bounds)) continue;
                    var p = new Pair { Trigger = a, Other = b };
                    if (seen.Add(p)) now.Add(p);
                }
            }

            var before = new HashSet<Pair>(s_touching);
            var after = new HashSet<Pair>(now);
            var previous = s_touching;
            s_touching = now;

            foreach (var p in previous)
            {
                if (after.Contains(p)) continue;
                if (!p.Trigger.Live || !p.Other.Live) continue; // dropped, no message
                Send(p, "OnTriggerExit");
            }
            foreach (var p in now)
            {
                if (!p.Trigger.Live || !p.Other.Live) continue;
                Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        private static void Send(Pair p, string message)
        {
            SendTo(p.Trigger, message, p.Other);
            SendTo(p.Other, message, p.Trigger);
        }

        private static void SendTo(Collider self, string message, Collider other)
        {
            if (self._destroyed || self.gameObject == null) return;
            foreach (var comp in self.gameObject._components.ToArray())
            {
                var mb = comp as MonoBehaviour;
                if (ReferenceEquals(mb, null) || mb._destroyed) continue;
                var m = MonoBehaviour.FindMethod(mb.GetType(), message, 1);
                if (m == null || !m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(Collider))) continue;
                var routine = EngineHost.Call(mb, m, new object[] { other }) as IEnumerator;
                if (routine != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
        }
    }
}
