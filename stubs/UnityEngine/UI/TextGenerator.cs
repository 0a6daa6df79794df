// Engine stand-in: UnityEngine.TextGenerator (plain monospace layout: each character is fontSize/2 wide, lines fontSize*lineSpacing apart, from (0,0) downwards).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Populate clears both lists and rebuilds them, so they hold only the last text laid out.
    /// </summary>
    public sealed class TextGenerator
    {
        private readonly List<UICharInfo> m_Characters = new List<UICharInfo>();
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();

        // Every character of the text plus the end-of-text caret, as in Unity.
        public int characterCount
        {
            get { return m_Characters.Count; }
        }

        public IList<UICharInfo> characters
        {
            get { return m_Characters; }
        }

        // Four corners per character (top-left, top-right, bottom-right, bottom-left).
        public IList<UIVertex> verts
        {
            get { return m_Verts; }
        }

        /// <summary>
        /// Unity's Populate instead takes the text with TextGenerationSettings and so also weighs
        /// font, wrapping and alignment; none of those enter here.
        /// </summary>
        internal void Populate(string text, int fontSize, float lineSpacing)
        {
            m_Characters.Clear();
            m_Verts.Clear();
            float width = fontSize * 0.5f;
            float x = 0f;
            float y = 0f;
            foreach (char c in text)
            {
                float w = c == '\n' ? 0f : width;
                m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = w });
                AddVert(x, y);
                AddVert(x + w, y);
                AddVert(x + w, y - fontSize);
                AddVert(x, y - fontSize);
                if (c == '\n')
                {
                    x = 0f;
                    y -= fontSize * lineSpacing;
                }
                else
                {
                    x += w;
                }
            }
            m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = 0f });
        }

        private void AddVert(float x, float y)
        {
            m_Verts.Add(new UIVertex { position = new Vector3(x, y, 0f), color = new Color32(255, 255, 255, 255) });
        }
    }
}
