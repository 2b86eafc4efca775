// Part of the Google Play Games stand-in: the player, never authenticated.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    internal class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public Texture2D image { get { return null; } }
    }
}
