// Stand-in for Google Play Games' UIStatus: how a Play Games screen ended.
namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        NotAuthorized = -3
    }
}
