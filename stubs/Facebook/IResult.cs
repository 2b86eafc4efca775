// Stand-in for the Facebook SDK's IResult: what every answer carries.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
}
