// TianTiChallenge: the ladder stage, GameScene's battle around a TianTiManager.
namespace Example
{
    public static class TianTiScene
    {
        public static void Build()
        {
            GameScene.Battle(typeof(TianTiManager));
        }
    }
}
