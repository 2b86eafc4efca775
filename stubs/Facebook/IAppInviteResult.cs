// Stand-in for the Facebook SDK's IAppInviteResult: the answer to an app invite.
namespace Facebook.Unity
{
    public interface IAppInviteResult : IResult
    {
    }
}
