/*
 * Sets up the EnemyAILittleUFO weighted AI for an EnemyBeamLittleUFO, with very short idle waits.
 * Start finds the animated model itself instead of calling base.Start, then builds randomList from
 * the inherited move, attack and taunt probabilities and adds no skill entries.
 */
using UnityEngine;

public class EnemyAIBeamLittleUFO : EnemyAILittleUFO{

    #region MonoBehaviour contunuing from EnemyAILittleUFO
    // Use this for initialization
    protected override void Start()
    {
        // Does the same "model" child search as EnemyAIBase.Start, since no base Start is called
        // here.
        foreach (Transform tr in transform)
        {
            if (tr.name == "model")
            {
                animator = tr.GetComponent<Animator>();
            }
        }
        // Idle pauses last 0.01 to 0.03 seconds, so commands follow almost back to back.
        MinIdleWaitTime = 0.01f;
        MaxIdleWaitTime = 0.03f;

        // Must be set here, because the base AI calls every command through enemyControl.
        enemyControl = GetComponent<EnemyBeamLittleUFO>();
        waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        for (int i = 0; i < MoveProbability; ++i)
        {
            randomList.Add(BEHAVIOR.MOVE);
        }
        for (int i = 0; i < AttackProbability; ++i)
        {
            randomList.Add(BEHAVIOR.ATTACK);
        }
        for (int i = 0; i < TauntProbability; ++i)
        {
            randomList.Add(BEHAVIOR.TAUNT);
        }
    }
    #endregion
}
