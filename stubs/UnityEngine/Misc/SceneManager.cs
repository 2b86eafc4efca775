// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): exists only so the namespace
// exists for the game's using directive; nothing in it is called.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
