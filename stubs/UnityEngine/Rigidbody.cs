// Engine stand-in: UnityEngine.Rigidbody (no simulation; marks what takes part in trigger events).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }
}
