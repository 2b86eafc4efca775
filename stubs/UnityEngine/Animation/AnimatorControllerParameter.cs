// Stand-in for Unity's AnimatorControllerParameter (UnityEngine).
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
}
