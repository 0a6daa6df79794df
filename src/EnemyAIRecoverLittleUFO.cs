/*
 * Sets up a recovering small UFO that keeps the parent's decision logic but replaces its Start
 * without calling base Start, so randomList is filled only once, here.
 */
using System;
using UnityEngine;

public class EnemyAIRecoverLittleUFO : EnemyAILittleUFO {
    protected override void Start() {

        // Finds the Animator on a direct child named model; if several children match, the last
        // one wins.
        foreach( Transform iter in transform ) {
            if( iter.name == "model" ) {
                animator = iter.GetComponent<Animator>();
            }
        }
        MinIdleWaitTime = 0.01f;
        MaxIdleWaitTime = 0.03f;

		enemyControl = GetComponent<EnemyRecoverLittleUFO>();
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        for( int i = 0; i < MoveProbability; ++i )
            randomList.Add( BEHAVIOR.MOVE );
        for( int i = 0; i < AttackProbability; ++i )
            randomList.Add( BEHAVIOR.ATTACK );
        for( int i = 0; i < TauntProbability; ++i )
            randomList.Add( BEHAVIOR.TAUNT );
    }
}
