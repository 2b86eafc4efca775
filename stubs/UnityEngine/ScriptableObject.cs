// Stand-in for Unity's ScriptableObject (UnityEngine): a data asset; CreateInstance sends Awake and
// OnEnable as the engine does.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.OnAssetCreated(so);
            return so;
        }
    }
}
