// Stand-in for Unity's HideInInspector (UnityEngine): an editor-only mark on a field.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
