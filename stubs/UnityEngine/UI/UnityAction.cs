// Stand-in for UnityEngine.Events.UnityAction: the callback a UnityEvent calls.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
