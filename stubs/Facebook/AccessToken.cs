// Stand-in for the Facebook SDK's AccessToken: there is never a current token (never signed in).
namespace Facebook.Unity
{
    public class AccessToken
    {
        private AccessToken() { }

        public static AccessToken CurrentAccessToken { get { return null; } }

        public string UserId { get; }
    }
}
