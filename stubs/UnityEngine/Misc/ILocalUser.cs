// Stand-in for Unity's ILocalUser (UnityEngine.SocialPlatforms): the player on a social platform.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }
}
