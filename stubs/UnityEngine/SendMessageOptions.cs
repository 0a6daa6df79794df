// Engine stand-in: UnityEngine.SendMessageOptions (whether a message nobody receives is an error).
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
