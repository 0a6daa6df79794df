// Engine stand-in: UnityEngine.SphereCollider (a sphere for the trigger pass).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }
}
