/*
 * Places preview balls under four child anchors. Awake looks the anchors up once. SetCatBalls
 * turns each of two ball IDs into a powerup prefab path under Resources and spawns the first ball
 * under anchors 1 and 3. The second ball goes under anchors 2 and 4, unless its ID is -1.
 */
using UnityEngine;

public class ShareSceneCatballControl : MonoBehaviour {

    private Transform ball1;
    private Transform ball2;
    private Transform ball3;
    private Transform ball4;

    void Awake()
    {
        ball1 = transform.FindChild("Catball1");
        ball2 = transform.FindChild("Catball2");
        ball3 = transform.FindChild("Catball3");
        ball4 = transform.FindChild("Catball4");
    }

    /// <summary>
    /// Awake must have run before this is called, because the anchors are read from its fields. IDs
    /// map to prefab names, for example 6 gives "Prefabs/Ball/powerup/MagnetBall". An ID outside 0
    /// to 7 leaves the path as just the folder.
    /// </summary>
    public void SetCatBalls(int ballID1, int ballID2)
    {
        string path1 = "Prefabs/Ball/powerup/";
        string path2 = "Prefabs/Ball/powerup/";

        switch (ballID1)
        {
            case 0: path1 += "Ball"; break;
            case 1: path1 += "BombBall"; break;
            case 6: path1 += "MagnetBall"; break;
            case 2: path1 += "SlowBall"; break;
            case 5: path1 += "FairyBall"; break;
            case 4: path1 += "RocketBall"; break;
            case 7: path1 += "FighterBall"; break;
            case 3: path1 += "DrillBall"; break;
        }  

        // A ballID2 of -1 matches no case, so path2 stays as the folder only. That path is never
        // loaded, because the block below is skipped for -1.
        switch (ballID2)
        {
            case 0: path2 += "Ball"; break;
            case 1: path2 += "BombBall"; break;
            case 6: path2 += "MagnetBall"; break;
            case 2: path2 += "SlowBall"; break;
            case 5: path2 += "FairyBall"; break;
            case 4: path2 += "RocketBall"; break;
            case 7: path2 += "FighterBall"; break;
            case 3: path2 += "DrillBall"; break;
        }  


        GameObject catball1 = Instantiate(Resources.Load(path1), ball1.position, ball1.rotation) as GameObject;
        catball1.transform.SetParent(ball1);
        // SetParent keeps the world transform by adjusting the local scale. Resetting localScale
        // to one afterwards makes the ball take on the anchor's own scale.
        catball1.transform.localScale = Vector3.one;

        GameObject catball3 = Instantiate(Resources.Load(path1), ball3.position, ball3.rotation) as GameObject;
        catball3.transform.SetParent(ball3);
        catball3.transform.localScale = Vector3.one;

        if (ballID2 != -1)
        {
            GameObject catball2 = Instantiate(Resources.Load(path2), ball2.position, ball2.rotation) as GameObject;
            catball2.transform.SetParent(ball2);
            catball2.transform.localScale = Vector3.one;

            GameObject catball4 = Instantiate(Resources.Load(path2), ball4.position, ball4.rotation) as GameObject;
            catball4.transform.SetParent(ball4);
            catball4.transform.localScale = Vector3.one;
        }
    }
}
