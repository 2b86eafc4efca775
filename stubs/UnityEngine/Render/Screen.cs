// Stand-in for Unity's Screen (UnityEngine): a fixed screen size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
    }
}
