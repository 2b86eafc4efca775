// Part of the Android stand-in: one call the game made on a Java object or class (target, its class
// name, the method, the arguments and what it returned), kept for the host.
namespace UnityEngine
{
    internal class AndroidJavaCall
    {
        public readonly AndroidJavaObject target;
        public readonly string className;
        public readonly string methodName;
        public readonly object[] args;
        public object result;

        public AndroidJavaCall(AndroidJavaObject target, string methodName, object[] args) {
            this.target = target;
            className = target.m_ClassName;
            this.methodName = methodName;
            this.args = args;
        }

        public T Returns<T>(T value) {
            result = value;
            return value;
        }
    }
}
