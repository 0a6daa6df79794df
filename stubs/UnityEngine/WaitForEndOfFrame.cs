// Engine stand-in: UnityEngine.WaitForEndOfFrame (resumes a coroutine after LateUpdate of the frame).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
