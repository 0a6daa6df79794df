// Engine stand-in: UnityEngine.RuntimeAnimatorController (a named animator controller asset).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
