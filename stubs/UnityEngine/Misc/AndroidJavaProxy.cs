// Stand-in for Unity's AndroidJavaProxy (UnityEngine): a C# object that implements a Java
// interface; Invoke calls the subclass's method of that name, as Java would (here: the host).
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
            if (args == null) args = new object[0];
            foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
                try {
                    return m.Invoke(this, args) as AndroidJavaObject;
                } catch (TargetInvocationException e) {
                    Engine.ReportException(e.InnerException);
                    return null;
                }
            }
            Debug.LogError("No such proxy method: " + javaInterface.m_ClassName + "." + methodName);
            return null;
        }
    }
}
