// Stand-in for Unity's UnityAction<T0> (UnityEngine.Events): a listener of a UnityEvent<T0>.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
