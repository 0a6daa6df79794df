/*
 * Sets up a steel robot that reuses EnemyAIRobot's decisions with its own EnemySteelRobot control.
 */
using System;
using UnityEngine;

public class EnemyAISteelRobot : EnemyAIRobot
{
    protected override void Start()
    {
        base.Start();

		enemyControl = GetComponent<EnemySteelRobot>();

        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        // EnemyAIRobot.Start has already added these entries, so each behavior appears twice its
        // weight; the odds are unchanged.
        for (int i = 0; i < MoveProbability; ++i)
            randomList.Add(BEHAVIOR.MOVE);
        for (int i = 0; i < AttackProbability; ++i)
            randomList.Add(BEHAVIOR.ATTACK);
        for (int i = 0; i < TauntProbability; ++i)
            randomList.Add(BEHAVIOR.TAUNT);
    }

}
