// Engine stand-in: UnityEngine.AudioClip (a named sound asset; nothing is played).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
