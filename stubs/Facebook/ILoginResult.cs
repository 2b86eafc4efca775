// Stand-in for the Facebook SDK's ILoginResult: the answer to a log-in.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
    }
}
