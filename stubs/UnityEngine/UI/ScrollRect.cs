// Engine stand-in: UnityEngine.UI.ScrollRect (scroll position state, 0..1; nothing scrolls by itself).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private float m_VerticalNormalizedPosition = 1f;
        [SerializeField] private float m_HorizontalNormalizedPosition = 0f;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        // 1 is the top, 0 the bottom.
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
        }

        // 0 is the left, 1 the right.
        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = Mathf.Clamp01(value); }
        }
    }
}
