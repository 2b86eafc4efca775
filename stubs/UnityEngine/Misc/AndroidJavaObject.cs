// Stand-in for Unity's AndroidJavaObject (UnityEngine): a Java object on a device that is not
// there. Calls never throw and return their type's default, except that a Java object result is a
// new stand-in for that object; every Call/CallStatic is recorded in s_Calls with its result, so
// the host can show and answer what the game hands to Java (such as the dialog create() built);
// runOnUiThread runs its runnable at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static readonly List<AndroidJavaCall> s_Calls = new List<AndroidJavaCall>();

        internal readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public void Call(string methodName, params object[] args) {
            Record(methodName, args);
            if (methodName == "runOnUiThread" && args != null && args.Length == 1 && args[0] is AndroidJavaRunnable) {
                try {
                    ((AndroidJavaRunnable)args[0])();
                } catch (Exception e) {
                    Engine.ReportException(e);
                }
            }
        }

        public T Call<T>(string methodName, params object[] args) {
            return Record(methodName, args).Returns(Result<T>(methodName + "()"));
        }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) {
            return Record(methodName, args).Returns(Result<T>(methodName + "()"));
        }

        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName); }

        public void Dispose() { }

        private AndroidJavaCall Record(string methodName, object[] args) {
            var call = new AndroidJavaCall(this, methodName, args ?? new object[0]);
            s_Calls.Add(call);
            return call;
        }

        // A Java object result stands for "member of this class", e.g. "...UnityPlayer.currentActivity".
        private T Result<T>(string member) {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName + "." + member);
            return default(T);
        }
    }
}
