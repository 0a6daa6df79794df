// The prefabs the code loads with Resources.Load or spawns, registered with the engine before any scene.
namespace Example
{
    public static class Prefabs
    {
        public static void Register()
        {
            PersistencePrefab.Register();
            HomePrefabs.Register();
            StagePrefabs.Register();
            ResultPrefabs.Register();
        }
    }
}
