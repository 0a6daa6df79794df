// Engine stand-in: UnityEngine.TrailRenderer (trail settings; nothing is drawn).
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        public float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }
    }
}
