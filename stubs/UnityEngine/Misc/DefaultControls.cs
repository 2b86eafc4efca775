// Stand-in for Unity's DefaultControls (UnityEngine.UI): exists only so the namespace exists for
// the game's using directives; nothing in it is called.
namespace UnityEngine.UI
{
    public static class DefaultControls
    {
    }
}
