// Stand-in for the VK plug-in's MiniJSON reader: the same reader as the Facebook stand-in's,
// handed on to System.Text.Json.
namespace com.playGenesis.VkUnityPlugin.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return Facebook.MiniJSON.Json.Deserialize(json); }
    }
}
