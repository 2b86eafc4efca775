// Stand-in for the VK plug-in's VKRequest: an API call, its callback and what came back.
using System;

namespace com.playGenesis.VkUnityPlugin
{
    public class VKRequest
    {
        public string url;
        public Action<VKRequest> CallBackFunction;
        public VKError error;
        public string response;
    }
}
