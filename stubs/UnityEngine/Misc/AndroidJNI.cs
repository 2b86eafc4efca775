// Stand-in for Unity's AndroidJNI (UnityEngine): no Java runs here, so no Java exception is ever
// pending.
using System;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }

        public static void ExceptionClear() { }

        public static void ExceptionDescribe() { }
    }
}
