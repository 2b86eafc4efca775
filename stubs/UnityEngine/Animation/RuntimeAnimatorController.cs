// Stand-in for Unity's RuntimeAnimatorController (UnityEngine): the clips, and, given by the host,
// the parameters and the state list the stand-in Animator plays (see AnimatorStateSpec).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimatorStateSpec> states = new List<AnimatorStateSpec>();
    }
}
