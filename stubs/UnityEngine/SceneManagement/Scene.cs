// Engine stand-in: UnityEngine.SceneManagement (only the namespace is used; scenes load through Application).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name
        {
            get { return Application.loadedLevelName; }
        }
    }
}
