// Part of the Facebook sign-in stand-in: the answer to every log-in, Graph call and invite (not
// signed in, no data).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    internal class FailedResult : ILoginResult, IGraphResult, IAppInviteResult
    {
        public string Error { get { return "not signed in"; } }
        public string RawResult { get { return ""; } }
        public IDictionary<string, object> ResultDictionary { get { return null; } }
        public Texture2D Texture { get { return null; } }
    }
}
