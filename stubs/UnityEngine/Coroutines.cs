// Stand-in for Unity's coroutine types: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and Coroutine,
// written for this project from its callers, not Unity's source. CoroutineRunner (internal) schedules them.
//
// A coroutine runs at once up to its first yield, then is resumed by the frame loop:
// null / anything else = next frame; WaitForSeconds = game time;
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

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static void Clear()
        {
            foreach (var c in s_running) c._finished = true;
            s_running.Clear();
        }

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
    }
}
