// Stand-in for Unity's IScore (UnityEngine.SocialPlatforms): one user's score on a leaderboard.
namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string userID { get; }

        long value { get; }
    }
}
