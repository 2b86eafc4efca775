// Stand-in for the Facebook SDK's FB: sign-in stand-in. It initialises at once and is never logged
// in; log-in, Graph calls and invites call back at once with an error; app events go nowhere.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }
        public static string AppId { get { return "000000000000000"; } }

        public static void Init(Action onInitComplete = null) {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogOut() { }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
            if (callback != null) callback(new FailedResult());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
            if (callback != null) callback(new FailedResult());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null) { }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) {
                if (callback != null) callback(new FailedResult());
            }
        }
    }
}
