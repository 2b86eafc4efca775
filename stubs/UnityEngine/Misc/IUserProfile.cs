// Stand-in for Unity's IUserProfile (UnityEngine.SocialPlatforms): a user on a social platform.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }

        Texture2D image { get; }
    }
}
