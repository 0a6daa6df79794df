// StaffScene: the credits stage (ConfigScript.STAFF_SCENE), GameScene's battle around a StaffStageManager.
namespace Example
{
    public static class StaffScene
    {
        public static void Build()
        {
            GameScene.Battle(typeof(StaffStageManager));
        }
    }
}
