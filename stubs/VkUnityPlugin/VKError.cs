// Stand-in for the VK plug-in's VKError: why a request failed.
namespace com.playGenesis.VkUnityPlugin
{
    public class VKError
    {
        public string error_msg;
    }
}
