// Engine stand-in: UnityEngine.CapsuleCollider (a capsule along an axis for the trigger pass).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
    }
}
