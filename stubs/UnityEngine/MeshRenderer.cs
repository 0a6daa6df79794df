// Engine stand-in: UnityEngine.MeshRenderer (a Renderer; nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
