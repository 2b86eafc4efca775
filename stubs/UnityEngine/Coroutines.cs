// Part of the engine stand-in: starts, steps and stops coroutines the way the engine does: a
// coroutine runs to its first yield at once, then resumes after Update (null, WaitForSeconds in
// scaled time, WWW), after the physics step (WaitForFixedUpdate) or at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every running coroutine in one list. Start runs a new one at once to its first wait,
    /// and each Resume call, made by the host for a phase of the frame, steps those whose wait is
    /// over. Stop and StopAll end coroutines by handle, by first enumerator, by method name or by
    /// owner, and Resume ends those whose owner is destroyed.
    /// </summary>
    internal static class Coroutines
    {
        private static List<Coroutine> s_All = new List<Coroutine>();

        public static void Reset() { s_All = new List<Coroutine>(); }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.m_Live) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Step(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, Coroutine c) {
            if (c != null && c.m_Owner == owner) Finish(c);
        }

        // By enumerator, the coroutine started with that enumerator (the stack's bottom) stops.
        public static void Stop(MonoBehaviour owner, IEnumerator routine) {
            foreach (var c in s_All.ToArray()) {
                if (c.m_Owner == owner && System.Linq.Enumerable.LastOrDefault(c.m_Stack) == routine) Finish(c);
            }
        }

        // By name, only the coroutines started by name stop.
        public static void Stop(MonoBehaviour owner, string methodName) {
            foreach (var c in s_All.ToArray()) {
                if (c.m_Owner == owner && c.m_MethodName == methodName) Finish(c);
            }
        }

        public static void StopAll(MonoBehaviour owner) {
            foreach (var c in s_All.ToArray()) {
                if (c.m_Owner == owner) Finish(c);
            }
        }

        private static void Finish(Coroutine c) {
            c.m_Done = true;
            c.m_Stack.Clear();
            s_All.Remove(c);
        }

        // Runs the coroutine until it yields something to wait on, or ends.
        private static void Step(Coroutine c) {
            while (!c.m_Done) {
                if (c.m_Stack.Count == 0) {
                    Finish(c);
                    return;
                }
                var top = c.m_Stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Finish(c);
                    Engine.ReportException(e);
                    return;
                }
                if (c.m_Done) return;
                if (!moved) {
                    c.m_Stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator) {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                var other = y as Coroutine;
                if (other != null) {
                    if (other.m_Done) continue;
                    c.m_Wait = WaitKind.Coroutine;
                    c.m_WaitOn = other;
                    return;
                }
                if (y is WaitForSeconds) {
                    c.m_Wait = WaitKind.Seconds;
                    c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                } else if (y is WaitForFixedUpdate) {
                    c.m_Wait = WaitKind.FixedUpdate;
                } else if (y is WaitForEndOfFrame) {
                    c.m_Wait = WaitKind.EndOfFrame;
                } else {
                    c.m_Wait = WaitKind.NextFrame;
                }
                c.m_ResumeFrame = Time.frameCount + 1;
                return;
            }
        }

        // Resumes the coroutines whose wait is over in this phase of the frame.
        public static void Resume(WaitKind phase) {
            foreach (var c in s_All.ToArray()) {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) {
                    Finish(c);
                    continue;
                }
                bool ready;
                switch (c.m_Wait) {
                    case WaitKind.NextFrame:
                        ready = phase == WaitKind.NextFrame && Time.frameCount >= c.m_ResumeFrame;
                        break;
                    case WaitKind.Seconds:
                        ready = phase == WaitKind.NextFrame && Time.time >= c.m_ResumeTime - 1e-5f;
                        break;
                    case WaitKind.Coroutine:
                        ready = c.m_WaitOn.m_Done;
                        break;
                    default:
                        ready = c.m_Wait == phase;
                        break;
                }
                if (ready) Step(c);
            }
        }
    }
}
