/*
 * Builds a still display of two enemies under the child anchors "Enemy1" and "Enemy2". SetEnemy
 * turns boss names into their base prefab names and spawns each prefab from Resources under its
 * anchor. It then disables the EnemyBase and EnemyAIBase components and stops the particles. Last,
 * it calls SetAnimation. SetAnimation picks a "ShareAnimation/" controller from substrings of each
 * name and gives it to the "model" Animator of the anchor's first child. That child is the copy
 * SetEnemy has just placed there, so the call order SetEnemy then SetAnimation matters.
 */
using UnityEngine;

public class ShareSceneEnemyControl : MonoBehaviour
{

    private Transform enemy1;
    private Transform enemy2;

    private RuntimeAnimatorController animControl1;
    private RuntimeAnimatorController animControl2;

    private Animator mainCharacterAnimator1;
    private Animator mainCharacterAnimator2;

    void Awake()
    {
        enemy1 = transform.FindChild("Enemy1");
        enemy2 = transform.FindChild("Enemy2");
    }

    public void SetEnemy(string enemy1Name, string enemy2Name)
    {
        // Removes the four characters of a trailing "Boss", so "enemyRobotBoss" becomes
        // "enemyRobot". "enemyBossUFO" does not end in "Boss" and is handled by the next branch.
        if (enemy1Name.EndsWith("Boss"))
        {
            enemy1Name = enemy1Name.Substring(0, enemy1Name.Length - 4);
        }
        else if (enemy1Name == "enemyBossUFO")
        {
            enemy1Name = "enemyLittleUFO";
        }
        // Only the suffix rule applies to the second name. A name such as "enemyBossUFO2" keeps
        // its "BossUFO" text, and the checks below depend on that.
        if (enemy2Name.EndsWith("Boss"))
        {
            enemy2Name = enemy2Name.Substring(0, enemy2Name.Length - 4);
        }

        string enemy1Path = "Prefabs/enemy/" + enemy1Name;
        string enemy2Path = "Prefabs/enemy/" + enemy2Name;

        GameObject enemyObject1 = Instantiate(Resources.Load(enemy1Path), enemy1.position, enemy1.rotation) as GameObject;
        enemyObject1.transform.SetParent(enemy1);
        enemyObject1.transform.localScale = Vector3.one;
        // A disabled MonoBehaviour gets no Update calls from Unity, so the spawned copy is only
        // shown and does not play.
        enemyObject1.GetComponent<EnemyBase>().enabled = false;
        enemyObject1.GetComponent<EnemyAIBase>().enabled = false;
        foreach (ParticleSystem particle in enemyObject1.GetComponentsInChildren<ParticleSystem>())
        {
            particle.Stop();
        }

        GameObject enemyObject2 = Instantiate(Resources.Load(enemy2Path), enemy2.position, enemy2.rotation) as GameObject;
        enemyObject2.transform.SetParent(enemy2);
        enemyObject2.transform.localScale = Vector3.one;
        enemyObject2.GetComponent<EnemyBase>().enabled = false;
        enemyObject2.GetComponent<EnemyAIBase>().enabled = false;

        // For the "BossUFO" prefab, these named parts of its model hierarchy are switched off.
        // FindChild returns null for a path that does not exist, so these lines need this exact
        // prefab layout.
        if (enemy2Name.Contains("BossUFO"))
        {
            enemyObject2.transform.FindChild("model/blackcatUfo1").gameObject.SetActive(false);
            enemyObject2.transform.FindChild("model/blackcatUfo2").gameObject.SetActive(false);
            enemyObject2.transform.FindChild("model/blackcatUfo3").gameObject.SetActive(false);
            enemyObject2.transform.FindChild("model/blackcatUfo4").gameObject.SetActive(false);
            enemyObject2.transform.FindChild("model/ufoBoss:ufoBoss/ufoBoss:aOnlyGrp").gameObject.SetActive(false);
        }

        foreach (ParticleSystem particle in enemyObject2.GetComponentsInChildren<ParticleSystem>())
        {
            particle.Stop();
        }

        // The names passed on are the rewritten ones, so the animation choice sees, for example,
        // "enemyRobot" rather than "enemyRobotBoss".
        SetAnimation(enemy1Name, enemy2Name);
    }

    /// <summary>
    /// Within each chain the first matching substring wins. "enemyBeamLittleUFO" takes the UFO
    /// controller, and "enemyBlackCatSoldier" takes the BlackCat one. The controllers ending in 1
    /// go to the first enemy and those ending in 2 to the second. A name that matches no branch
    /// leaves the path as just "ShareAnimation/".
    /// </summary>
    public void SetAnimation(string enemy1Name, string enemy2Name)
    {
        string animPath1 = "ShareAnimation/";

        if (enemy1Name.Contains("Armor"))
        {
            animPath1 += "TankEnemyControl1";
        }
        else if (enemy1Name.Contains("Robot"))
        {
            animPath1 += "RobotEnemyControl1";
        }
        else if (enemy1Name.Contains("LittleUFO"))
        {
            animPath1 += "UFOEnemyControl1";
        }
        else if (enemy1Name.Contains("Black"))
        {
            animPath1 += "BlackCatEnemyControl1";
        }

        // GetChild(0) gives the anchor's first child. That is the copy SetEnemy placed there, as
        // long as the anchor had no earlier children.
        mainCharacterAnimator1 = enemy1.GetChild(0).FindChild("model").GetComponent<Animator>();
        animControl1 = Resources.Load(animPath1) as RuntimeAnimatorController;
        mainCharacterAnimator1.runtimeAnimatorController = animControl1;

        string animPath2 = "ShareAnimation/";

        if (enemy2Name.Contains("Armor"))
        {
            animPath2 += "TankEnemyControl2";
        }
        else if (enemy2Name.Contains("Robot"))
        {
            animPath2 += "RobotEnemyControl2";
        }
        else if (enemy2Name.Contains("LittleUFO"))
        {
            animPath2 += "UFOEnemyControl2";
        }
        else if (enemy2Name.Contains("Black"))
        {
            animPath2 += "BlackCatEnemyControl2";
        }
        else if (enemy2Name.Contains("BossUFO"))
        {
            animPath2 += "BossUFOEnemyControl2";
        }

        mainCharacterAnimator2 = enemy2.GetChild(0).FindChild("model").GetComponent<Animator>();
        animControl2 = Resources.Load(animPath2) as RuntimeAnimatorController;
        mainCharacterAnimator2.runtimeAnimatorController = animControl2;
    }
}
