// Engine stand-in: UnityEngine.TextAsset (a text or bytes file under Resources/).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        // Used by Resources: the asset's name and the file's bytes.
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            content = bytes ?? new byte[0];
        }

        public byte[] bytes
        {
            get { return (byte[])content.Clone(); }
        }

        // UTF-8, without a leading byte-order mark.
        public string text
        {
            get
            {
                int skip = content.Length >= 3 && content[0] == 0xEF && content[1] == 0xBB && content[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(content, skip, content.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
