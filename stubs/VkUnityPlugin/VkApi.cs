// Stand-in for the VK plug-in's VkApi: sign-in stand-in. The user is never logged in, there is no
// secure token, and every request calls back at once with an error, except the ones a test answers
// through AnswerNextForTest.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
    public class VkApi : MonoBehaviour
    {
        private static readonly VkSettings s_Settings = new VkSettings();
        private static readonly VKToken s_Token = new VKToken();
        private static readonly Queue<string> s_TestAnswers = new Queue<string>();

        public static VkApi VkApiInstance { get { return FindObjectOfType<VkApi>(); } }
        public static bool IsInited { get { return VkApiInstance != null; } }
        public static VkSettings VkSetts { get { return s_Settings; } }
        public static VKToken CurrentToken { get { return s_Token; } }

        public bool IsUserLoggedIn { get { return false; } }

        // The one test-facing call: the next request gets this JSON response instead of the error.
        public static void AnswerNextForTest(string response) { s_TestAnswers.Enqueue(response); }

        public void Call(VKRequest request, bool secure = false) {
            if (s_TestAnswers.Count > 0) request.response = s_TestAnswers.Dequeue();
            else request.error = new VKError { error_msg = "not signed in" };
            if (request.CallBackFunction != null) request.CallBackFunction(request);
        }

        public IEnumerator LoadSecureAccessToken() { yield break; }
    }
}
