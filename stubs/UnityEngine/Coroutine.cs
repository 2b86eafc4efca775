// Stand-in for Unity's Coroutine (UnityEngine): a running coroutine, stepped by the stand-in's
// Coroutines scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal float m_ResumeTime;
        internal int m_ResumeFrame;
        internal Coroutine m_WaitOn;

        internal Coroutine() { }
    }

    internal enum WaitKind { NextFrame, Seconds, FixedUpdate, EndOfFrame, Coroutine }
}
