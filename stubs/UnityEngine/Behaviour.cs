// Engine stand-in: UnityEngine.Behaviour (a component that can be enabled; toggling runs OnEnable/OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null)
                {
                    Runtime.EnabledChanged(mb);
                }
                else if (this is Animator && !value)
                {
                    ((Animator)this).ResetState();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal void SetEnabledSilently(bool value)
        {
            isEnabled = value;
        }
    }
}
