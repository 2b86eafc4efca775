// Stand-in for Unity's GUILayout (UnityEngine): the layout options the code builds; nothing is drawn.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
