/*
 * Drives a poison robot enemy by weighted random choice among move, attack and taunt. Start fills
 * randomList with one entry per weight point, and each GenerateAiCommand call draws one entry and
 * enqueues its command sequence on aiCommandQueue. MinIdleWaitTime and MaxIdleWaitTime are left as
 * the base class sets them.
 */
using System;
using UnityEngine;

public class EnemyAIPoisonRobot : EnemyAIBase {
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

		enemyControl = GetComponent<EnemyPoisonRobot>();
        // Drawn after base.Start, so it uses the base class's idle range.
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        // With a weight of 10 each, the draw picks one of 30 entries, so each behavior has a 1 in
        // 3 chance; if all weights are zero, there is nothing to draw.
        for( int i = 0; i < MoveProbability; ++i )
            randomList.Add( BEHAVIOR.MOVE );
        for( int i = 0; i < AttackProbability; ++i )
            randomList.Add( BEHAVIOR.ATTACK );
        for( int i = 0; i < TauntProbability; ++i )
            randomList.Add( BEHAVIOR.TAUNT );
    }

    protected override void GenerateAiCommand() {
        int  randomNum = UnityEngine.Random.Range( 0,  randomList.Count );
        BEHAVIOR behavior = (BEHAVIOR)randomList[ randomNum ];
        switch( behavior ) {
        case BEHAVIOR.MOVE: 
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.MOVE_PATTERN ) );
            aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.IDLE ) );
            break;
        case BEHAVIOR.ATTACK :
            // Attack and taunt first turn the robot to the front, and every branch ends with IDLE.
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
