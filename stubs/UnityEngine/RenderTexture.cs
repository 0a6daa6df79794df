// Engine stand-in: UnityEngine.RenderTexture (a render target of a size; nothing is rendered into it).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        // The target ReadPixels reads from (null: the screen).
        public static RenderTexture active { get; set; }
    }
}
