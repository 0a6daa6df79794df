// Engine stand-in: UnityEngine.AnimationEvent (a method called by name at a time of its clip, with its parameter).
namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }
}
