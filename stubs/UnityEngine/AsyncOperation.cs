// Engine stand-in: UnityEngine.AsyncOperation (a scene load: progress holds at 0.9 until activation is allowed).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
