// Stand-in for Unity's AndroidJavaClass (UnityEngine): a Java class on a device that is not there;
// its static calls are recorded like AndroidJavaObject's.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
