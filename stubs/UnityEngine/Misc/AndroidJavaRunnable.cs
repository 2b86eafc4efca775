// Stand-in for Unity's AndroidJavaRunnable (UnityEngine): code handed to Java to run.
namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();
}
