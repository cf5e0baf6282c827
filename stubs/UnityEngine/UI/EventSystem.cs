// Stand-in for UnityEngine.EventSystems.EventSystem: the current one, and whether the pointer is over UI (false unless set).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        // Not in Unity: a test or the host sets this to say the pointer is over a UI object.
        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerOverGameObject;
        }

        private void OnEnable()
        {
            if (current == null) current = this;
        }

        private void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
