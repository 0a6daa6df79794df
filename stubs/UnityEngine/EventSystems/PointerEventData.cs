// Engine stand-in: UnityEngine.EventSystems.PointerEventData (plain data a host fills in when it calls a pointer handler).
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public int pointerId = -1;
        public Vector2 position;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
