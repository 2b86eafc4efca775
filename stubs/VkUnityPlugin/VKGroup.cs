// Stand-in for the VK plug-in's VKGroup: a group read from a decoded JSON object.
using System;
using System.Collections.Generic;

namespace com.playGenesis.VkUnityPlugin
{
    public class VKGroup
    {
        public long id;
        public string name;
        public string photo_200;

        public static VKGroup Deserialise(object group) {
            var dict = (Dictionary<string, object>)group;
            var result = new VKGroup();
            object value;
            if (dict.TryGetValue("id", out value)) result.id = Convert.ToInt64(value);
            if (dict.TryGetValue("name", out value)) result.name = (string)value;
            if (dict.TryGetValue("photo_200", out value)) result.photo_200 = (string)value;
            return result;
        }
    }
}
