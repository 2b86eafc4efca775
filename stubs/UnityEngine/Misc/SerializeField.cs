// Stand-in for Unity's SerializeField (UnityEngine): marks a private field as serialized, so
// Instantiate copies it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
