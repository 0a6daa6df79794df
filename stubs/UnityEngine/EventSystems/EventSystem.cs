// Engine stand-in: UnityEngine.EventSystems.EventSystem (no ray casts: the host names the UI object under a press).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        // Set by the host while it presses over a UI object; null means the press is over the game field.
        public GameObject hostPointerOver;

        // The most recently enabled EventSystem.
        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(e => e == null);
                return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
            }
        }

        protected virtual void OnEnable()
        {
            s_Enabled.Remove(this);
            s_Enabled.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_Enabled.Remove(this);
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return hostPointerOver != null && hostPointerOver.activeInHierarchy;
        }
    }
}
