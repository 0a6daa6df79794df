// Engine stand-in: UnityEngine.Collider (base of the trigger shapes; see Triggers for the overlap pass).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }
    }
}
