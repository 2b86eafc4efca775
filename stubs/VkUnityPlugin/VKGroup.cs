// Stand-in for the VK plug-in's VKGroup: a group read from a decoded JSON object.
using System.Collections.Generic;

namespace com.playGenesis.VkUnityPlugin
{
    public class VKGroup
    {
        public string name;

        public static VKGroup Deserialise(object group) {
            var dict = (Dictionary<string, object>)group;
            var result = new VKGroup();
            object value;
            if (dict.TryGetValue("name", out value)) result.name = (string)value;
            return result;
        }
    }
}
