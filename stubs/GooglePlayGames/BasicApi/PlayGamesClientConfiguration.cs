// Stand-in for Google Play Games' PlayGamesClientConfiguration: the default set-up, built by its Builder.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
