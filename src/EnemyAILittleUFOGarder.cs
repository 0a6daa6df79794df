/*
 * Drives a guard variant of the small UFO that either attacks or waits, chosen by weight from
 * randomList. Start fills that list with AttackProbability attack entries and IdleProbability idle
 * entries. Idle waits run 3 to 5 seconds.
 */
using System;
using UnityEngine;

public class EnemyAILittleUFOGarder : EnemyAIBase {
    /// <summary>
    /// 공격 확률
    /// </summary>
    public int AttackProbability = 10;

    /// <summary>
    /// 대기 확률
    /// </summary>
    public int IdleProbability = 10;

    protected override void Start() {
        base.Start();

        MinIdleWaitTime = 3f;
        MaxIdleWaitTime = 5f;

        enemyControl = GetComponent<EnemyLittleUFOGarder>();
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        // With the default weights of 10 and 10, each draw picks attack or idle with even odds.
        for( int i = 0; i < AttackProbability; ++i )
            randomList.Add( BEHAVIOR.ATTACK );
        for( int i = 0; i < IdleProbability; ++i )
            randomList.Add( BEHAVIOR.IDLE );
    }

    protected override void GenerateAiCommand() {
        int  randomNum = UnityEngine.Random.Range( 0,  randomList.Count );
        BEHAVIOR behavior = (BEHAVIOR)randomList[ randomNum ];
        switch( behavior ) {
        case BEHAVIOR.ATTACK :
            // Unlike the other enemies here, no ROTATE_TO_FRONT precedes the attack.
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.ATTACK ) );
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.IDLE ) );
            break;
        case BEHAVIOR.IDLE :
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.IDLE ) );
            break;
        }
    }

    protected override void Update() {
        base.Update();
    }
    
    /// <summary>
    /// 공격 확률 변경
    /// </summary>
    public override void SetAttackProb( int p ) {
        AttackProbability = p; 
    }
}
