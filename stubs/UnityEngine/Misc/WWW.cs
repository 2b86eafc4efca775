// Stand-in for Unity's WWW (UnityEngine): there is no network here, so every download is finished
// at once with an error.
using System;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        public WWW(string url) { }

        public string error { get { return "no network"; } }

        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public void Dispose() { }
    }
}
