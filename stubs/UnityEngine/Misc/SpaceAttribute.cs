// Stand-in for Unity's SpaceAttribute (UnityEngine): an editor gap above a field.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute(float height) { this.height = height; }
    }
}
