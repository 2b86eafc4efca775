// Stand-in for Unity's CreateAssetMenuAttribute (UnityEngine): the editor's "create asset" menu entry
// for a ScriptableObject class.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }

        public string fileName { get; set; }
    }
}
