// Stand-in for Unity's RequireComponent (UnityEngine): names a component that GameObject.AddComponent
// adds first when the object lacks it (read from m_Type0..m_Type2).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
