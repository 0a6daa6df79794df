// Engine stand-in: UnityEngine.EventSystems.BaseEventData (base of the event data handed to handlers).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
