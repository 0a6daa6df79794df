/*
 * Configures a steel battle armor enemy on top of EnemyAIBattleArmor. It uses a fixed one-second
 * idle wait, and randomList is weighted by the move, attack, taunt and skill counts.
 */
using System;
using UnityEngine;

public class EnemyAISteelBattleArmor : EnemyAIBattleArmor {
    protected override void Start() {
        base.Start();

        MinIdleWaitTime = 1f;
        MaxIdleWaitTime = 1f;

		enemyControl = GetComponent<EnemySteelBattleArmor>();
        // Min and max are equal, so waitTime is always 1.
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        for( int i = 0; i < MoveProbability; ++i )
            randomList.Add( BEHAVIOR.MOVE );
        for( int i = 0; i < AttackProbability; ++i )
            randomList.Add( BEHAVIOR.ATTACK );
        for( int i = 0; i < TauntProbability; ++i )
            randomList.Add( BEHAVIOR.TAUNT );
        for (int i = 0; i < SkillProbability; ++i)
            randomList.Add(BEHAVIOR.SKILL);
    }
}
