// Stand-in for Unity's MonoBehaviour (UnityEngine): script base with coroutines, run by
// the stand-in's Engine.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the Engine.
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_OnEnableCalled;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_StartQueued;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value) {
            var m = Messages.Find(GetType(), methodName);
            if (m == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            var routine = m.Invoke(this, args) as IEnumerator;
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }

        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public static void print(object message) { Debug.Log(message); }
    }
}
