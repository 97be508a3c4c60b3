// Stand-in for Unity's coroutine types: YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame,
// WaitForFixedUpdate, CustomYieldInstruction, WaitUntil, WaitWhile, AsyncOperation and Coroutine,
// written for this project from its callers, not Unity's source. CoroutineRunner (internal) schedules them and Invokes.
//
// A coroutine runs at once up to its first yield, then is resumed by the frame loop:
// null / WaitForFixedUpdate / anything else = next frame; WaitForSeconds = game time; WaitForSecondsRealtime = unscaled time;
// WaitForEndOfFrame = end of this frame; a Coroutine or an IEnumerator (started as a child) = when it finishes;
// an AsyncOperation = when isDone.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield value that keeps the coroutine waiting while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _seconds;
        private double _until = -1;

        public WaitForSecondsRealtime(float time)
        {
            _seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0) _until = Time.s_realtime + _seconds;
                if (Time.s_realtime >= _until - Time.Epsilon) { _until = -1; return false; }
                return true;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    /// <summary>A scene load in progress (SceneManager.LoadSceneAsync). It reaches progress 0.9 at the end of the frame
    /// it was asked in, and the scene is loaded at the end of the first frame where allowSceneActivation is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool _allowSceneActivation = true;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return _allowSceneActivation; }
            set { _allowSceneActivation = value; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal bool _finished;
        internal CoroutineRunner.Wait _wait;
        internal int _waitId;
        internal int _yieldFrame;
        internal double _resumeAt;
        internal object _waitObject;
        internal List<Coroutine> _waiters;

        internal Coroutine()
        {
        }
    }

    internal static class CoroutineRunner
    {
        internal enum Wait { NextFrame, GameTime, EndOfFrame, Child, Async }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Rate;
            public bool Cancelled;
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void Clear()
        {
            foreach (var c in s_running) c._finished = true;
            s_running.Clear();
            s_invokes.Clear();
        }

        internal static int RunningCount { get { return s_running.Count; } }

        internal static bool CanStart(MonoBehaviour owner)
        {
            if (Object.IsNull(owner)) return false;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return false;
            }
            return true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || !CanStart(owner)) return null;
            var c = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            s_running.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine c)
        {
            while (!c._finished)
            {
                bool moved;
                try
                {
                    moved = c._routine.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e, c._owner);
                    Finish(c);
                    return;
                }
                if (c._finished) return; // stopped from inside
                if (!moved)
                {
                    Finish(c);
                    return;
                }
                if (SetWait(c, c._routine.Current)) return;
            }
        }

        // False when there is nothing to wait for and the coroutine goes on at once.
        private static bool SetWait(Coroutine c, object y)
        {
            c._waitId++;
            c._yieldFrame = Time.frameCount;
            c._waitObject = null;
            c._wait = Wait.NextFrame;
            if (y == null) return true;
            var seconds = y as WaitForSeconds;
            if (seconds != null)
            {
                c._wait = Wait.GameTime;
                c._resumeAt = Time.s_time + seconds._seconds;
                return true;
            }
            if (y is WaitForEndOfFrame)
            {
                c._wait = Wait.EndOfFrame;
                return true;
            }
            var co = y as Coroutine;
            if (co == null)
            {
                var e = y as IEnumerator;
                if (e != null)
                {
                    co = new Coroutine { _owner = c._owner, _routine = e };
                    s_running.Add(co);
                    Step(co);
                }
            }
            if (co != null)
            {
                if (co._finished) return false;
                c._wait = Wait.Child;
                c._waitObject = co;
                if (co._waiters == null) co._waiters = new List<Coroutine>();
                co._waiters.Add(c);
                return true;
            }
            if (y is AsyncOperation)
            {
                c._wait = Wait.Async;
                c._waitObject = y;
                return true;
            }
            return true; // any other value: next frame
        }

        private static void Finish(Coroutine c)
        {
            if (c._finished) return;
            c._finished = true;
            s_running.Remove(c);
            var waiters = c._waiters;
            c._waiters = null;
            if (waiters == null) return;
            foreach (var w in waiters)
                if (!w._finished && w._wait == Wait.Child && ReferenceEquals(w._waitObject, c) && Alive(w)) Step(w);
        }

        private static bool Alive(Coroutine c)
        {
            return !Object.IsNull(c._owner) && c._owner.gameObject.activeInHierarchy;
        }

        /// <summary>Stops the owner's coroutines that match. A coroutine waiting on a stopped one is not resumed.</summary>
        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            for (int i = s_running.Count - 1; i >= 0; i--)
            {
                var c = s_running[i];
                if (!ReferenceEquals(c._owner, owner) || !match(c)) continue;
                c._finished = true;
                s_running.RemoveAt(i);
            }
        }

        /// <summary>Resumes the coroutines whose wait is over (endOfFrame: those waiting for the end of the frame).</summary>
        internal static void Resume(bool endOfFrame)
        {
            var list = s_running.ToArray();
            var ids = new int[list.Length];
            for (int i = 0; i < list.Length; i++) ids[i] = list[i]._waitId;
            for (int i = 0; i < list.Length; i++)
            {
                var c = list[i];
                if (c._finished || c._waitId != ids[i]) continue;
                if (!Alive(c))
                {
                    c._finished = true;
                    s_running.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame) return c._wait == Wait.EndOfFrame;
            if (Time.frameCount <= c._yieldFrame) return false;
            switch (c._wait)
            {
                case Wait.NextFrame: return true;
                case Wait.GameTime: return Time.s_time >= c._resumeAt - Time.Epsilon;
                case Wait.Async: return ((AsyncOperation)c._waitObject).isDone;
                default: return false;
            }
        }

        // ---- invokes -------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_time + time, Rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (var e in s_invokes)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
            s_invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var e in s_invokes)
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) return true;
            return false;
        }

        /// <summary>Calls the invokes that are due (a repeating one at most once a frame).</summary>
        internal static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (Object.IsNull(e.Owner)) { e.Cancelled = true; continue; }
                if (Time.s_time < e.Due - Time.Epsilon) continue;
                if (e.Rate > 0f) e.Due += e.Rate;
                else e.Cancelled = true;
                var m = MonoBehaviour.FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                EngineHost.Call(e.Owner, m, null);
            }
            s_invokes.RemoveAll(e => e.Cancelled);
        }
    }
}
