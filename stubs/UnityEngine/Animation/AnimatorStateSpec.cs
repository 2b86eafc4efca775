// Part of the engine stand-in, host-facing: one state of an Animator's controller. The state is
// entered when `parameter` changes to `value` (a bool, int or float; null for a trigger, which the
// state consumes), lasts `length` seconds, then sends `eventMessage` (with `eventArgument`) to its
// object, as an animation event at the clip's end would, and moves on to the state named `next`.
// With the Animator's applyRootMotion, the state moves its object by `motion` (in the object's own
// axes) over its length, as a clip's root motion would.
namespace UnityEngine
{
    public class AnimatorStateSpec
    {
        public string name;
        public string parameter;
        public object value;
        public float length;
        public string eventMessage;
        public object eventArgument;
        public string next;
        public Vector3 motion;
    }
}
