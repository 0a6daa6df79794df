// Engine stand-in: UnityEngine.Texture (size only; nothing is drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
