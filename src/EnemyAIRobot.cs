/*
 * Drives a robot enemy. Start builds a weighted randomList from the move, attack and taunt
 * weights, and each GenerateAiCommand call draws one entry and enqueues that behavior's command
 * sequence on aiCommandQueue. EnemyAISteelRobot derives from this class and runs this Start before
 * its own.
 */
using System;
using UnityEngine;

public class EnemyAIRobot : EnemyAIBase {
    /// <summary>
    /// 이동 확률
    /// </summary>
    public int MoveProbability = 10;

    /// <summary>
    /// 공격 확률
    /// </summary>
    public int AttackProbability = 10;

    /// <summary>
    /// 도발 확률
    /// </summary>
    public int TauntProbability = 10;

    protected override void Start() {
        base.Start();

		enemyControl = GetComponent<EnemyRobot>();
        // Uses the idle range left by the base class, since this Start sets none.
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        // A weight is a count of entries, not a percent: move 20, attack 10 and taunt 10 give move
        // half the draws.
        for( int i = 0; i < MoveProbability; ++i )
            randomList.Add( BEHAVIOR.MOVE );
        for( int i = 0; i < AttackProbability; ++i )
            randomList.Add( BEHAVIOR.ATTACK );
        for( int i = 0; i < TauntProbability; ++i )
            randomList.Add( BEHAVIOR.TAUNT );
    }

    protected override void GenerateAiCommand() {
        // Random.Range with int arguments excludes the upper bound, so the index stays inside
        // randomList.
        int  randomNum = UnityEngine.Random.Range( 0,  randomList.Count );
        BEHAVIOR behavior = (BEHAVIOR)randomList[ randomNum ];
        switch( behavior ) {
        case BEHAVIOR.MOVE: 
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.MOVE_PATTERN ) );
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.IDLE ) );
            break;
        case BEHAVIOR.ATTACK :
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.ROTATE_TO_FRONT ) );
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.ATTACK ) );
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.IDLE ) );
            break;
        case BEHAVIOR.TAUNT :
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.ROTATE_TO_FRONT ) );
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.TAUNT ) );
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
        // Stores the count only; Start reads it when it builds randomList.
        AttackProbability = p; 
    }

    /// <summary>
    /// 도발 확률 변경
    /// </summary>
    public override void SetTauntProb( int p ) {
        TauntProbability = p;
    }

    /// <summary>
    /// 이동 확률 변경
    /// </summary>
    public override void SetMoveProb( int p ) {
        MoveProbability = p;
    }
}
