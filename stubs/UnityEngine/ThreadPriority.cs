// Engine stand-in: UnityEngine.ThreadPriority (background loading priority; no effect here).
namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }
}
