// Stand-in for the VK plug-in's VKToken: never signed in, so there is no secure token.
namespace com.playGenesis.VkUnityPlugin
{
    public class VKToken
    {
        public string secure_token;
    }
}
