// Stand-in for the VK plug-in's Java side (vk.vkplugin.Sender): it answers a log-in, invite or
// friend request a frame later, always with an error, as nobody is signed in.
using System.Collections.Generic;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
    public class VkPluginJava : MonoBehaviour
    {
        private static readonly Dictionary<string, string> Actions = new Dictionary<string, string> {
            { "LOGIN", "login" }, { "INVITE_FRIENDS", "invite_friends" }, { "REQUEST_TO_FRIENDS", "request_to_friends" },
        };
        private int seen;

        void Awake() { seen = AndroidJavaObject.s_Calls.Count; }

        void Update() {
            var calls = AndroidJavaObject.s_Calls;
            if (calls.Count < seen) seen = 0;
            var fresh = calls.GetRange(seen, calls.Count - seen);
            seen = calls.Count;
            foreach (var c in fresh) {
                string action;
                if (c.className != "vk.vkplugin.Sender" || c.methodName != "StartActivityForCallBack" || !Actions.TryGetValue((string)c.args[1], out action)) continue;
                var target = GameObject.Find((string)c.args[0]);
                if (target != null) target.SendMessage("vkPluginResponse", "{\"action\":\"" + action + "\",\"status\":\"error\",\"result\":\"not signed in\"}");
            }
        }
    }
}
