// Stand-in for the Facebook SDK's IGraphResult: the answer to a Graph call (with a picture's texture).
using UnityEngine;

namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }
}
