// Stand-in for Unity's Screen (UnityEngine): a fixed screen size that the host may set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }
}
