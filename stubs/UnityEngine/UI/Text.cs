// Engine stand-in: UnityEngine.UI.Text (text state, laid out by a plain monospace TextGenerator; nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;

        private TextGenerator m_Generator;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        // Laid out from the current text on each access, as if the canvas had just been rebuilt.
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_Generator == null)
                {
                    m_Generator = new TextGenerator();
                }
                m_Generator.Populate(m_Text, m_FontSize, m_LineSpacing);
                return m_Generator;
            }
        }
    }
}
