// Stand-in for Unity's MultilineAttribute (UnityEngine): the editor's line count for a string field.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class MultilineAttribute : Attribute
    {
        public MultilineAttribute(int lines) { }
    }
}
