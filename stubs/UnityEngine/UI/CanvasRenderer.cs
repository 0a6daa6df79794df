// Engine stand-in: UnityEngine.CanvasRenderer (alpha and colour a Graphic would be drawn with; nothing is drawn).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private Color m_Color = Color.white;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }

        public float GetAlpha()
        {
            return m_Alpha;
        }

        public void SetColor(Color color)
        {
            m_Color = color;
        }

        public Color GetColor()
        {
            return m_Color;
        }
    }
}
