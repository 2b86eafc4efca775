// Stand-in for Unity's ExecuteInEditMode (UnityEngine): an editor-only mark on a script class.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
