// Stand-in for the VK plug-in's VkSettings: the app id and client secret (blank here).
namespace com.playGenesis.VkUnityPlugin
{
    public class VkSettings
    {
        public int VkAppId;
        public string clientSecret = "";
    }
}
