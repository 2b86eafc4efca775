// Stand-in for Unity's LayerMask (UnityEngine): layer numbers by name over the project's fixed
// layer table.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "NGUI", 8 }, { "SecondCamera", 9 }, { "Particles", 10 },
        };

        public static int NameToLayer(string layerName) {
            int layer;
            return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
