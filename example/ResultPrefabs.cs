// The prefabs and assets the result scene's share comic loads: the cat balls on show and the enemies'
// share animations (the enemies and backgrounds themselves are the stage's prefabs).
using UnityEngine;

namespace Example
{
    public static class ResultPrefabs
    {
        private static readonly string[] Balls = { "Ball", "BombBall", "SlowBall", "DrillBall", "RocketBall", "FairyBall", "MagnetBall", "FighterBall" };

        private static readonly string[] ShareAnimations =
        {
            "TankEnemyControl1", "RobotEnemyControl1", "UFOEnemyControl1", "BlackCatEnemyControl1",
            "TankEnemyControl2", "RobotEnemyControl2", "UFOEnemyControl2", "BlackCatEnemyControl2", "BossUFOEnemyControl2"
        };

        public static void Register()
        {
            foreach (string ball in Balls)
            {
                string name = ball;
                EngineHost.RegisterPrefab("Prefabs/Ball/powerup/" + name, () =>
                {
                    GameObject go = Kit.Obj(name);
                    Kit.Obj("model", go.transform).AddComponent<Animator>();
                    return go;
                });
            }
            foreach (string anim in ShareAnimations)
            {
                RuntimeAnimatorController controller = new RuntimeAnimatorController();
                controller.name = anim;
                EngineHost.RegisterResource("ShareAnimation/" + anim, controller);
            }
        }
    }
}
