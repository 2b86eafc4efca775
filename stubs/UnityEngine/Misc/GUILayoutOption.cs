// Stand-in for Unity's GUILayoutOption (UnityEngine): one immediate-mode layout option.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }
}
