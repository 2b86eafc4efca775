// Stand-in for the VK plug-in's VKUser: a user read from a decoded JSON object.
using System;
using System.Collections.Generic;

namespace com.playGenesis.VkUnityPlugin
{
    public class VKUser
    {
        public long id;
        public string first_name;
        public string last_name;
        public string photo_100;
        public string photo_200;

        public static VKUser Deserialize(object user) {
            var dict = (Dictionary<string, object>)user;
            var result = new VKUser();
            object value;
            if (dict.TryGetValue("id", out value)) result.id = Convert.ToInt64(value);
            if (dict.TryGetValue("first_name", out value)) result.first_name = (string)value;
            if (dict.TryGetValue("last_name", out value)) result.last_name = (string)value;
            if (dict.TryGetValue("photo_100", out value)) result.photo_100 = (string)value;
            if (dict.TryGetValue("photo_200", out value)) result.photo_200 = (string)value;
            return result;
        }
    }
}
