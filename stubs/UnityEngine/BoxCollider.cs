// Engine stand-in: UnityEngine.BoxCollider (an oriented box for the trigger pass).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }
}
