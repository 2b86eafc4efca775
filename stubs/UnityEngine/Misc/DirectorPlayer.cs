// Stand-in for Unity 5.4's DirectorPlayer (UnityEngine.Experimental.Director): the base of Animator;
// keeps how its time advances.
namespace UnityEngine.Experimental.Director
{
    public class DirectorPlayer : Behaviour
    {
        [SerializeField] private DirectorUpdateMode m_TimeUpdateMode = DirectorUpdateMode.GameTime;

        public void SetTimeUpdateMode(DirectorUpdateMode mode) { m_TimeUpdateMode = mode; }

        public DirectorUpdateMode GetTimeUpdateMode() { return m_TimeUpdateMode; }
    }

    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }
}
