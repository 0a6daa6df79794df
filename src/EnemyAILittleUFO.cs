/*
 * Drives a small UFO enemy by weighted random choice. Start fills randomList with one entry per
 * point of move, attack and taunt weight. Each GenerateAiCommand call then draws one entry and
 * enqueues a short command sequence for it on aiCommandQueue. Waits between decisions are very
 * short, 0.01 to 0.03 seconds. The Set*Prob overrides only store new weights, which Start reads
 * when it fills the list.
 */
using System;
using UnityEngine;

public class EnemyAILittleUFO : EnemyAIBase {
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

        // Overrides whatever idle range the base Start set; the first waitTime below is drawn from
        // this range.
        MinIdleWaitTime = 0.01f;
        MaxIdleWaitTime = 0.03f;

		enemyControl = GetComponent<EnemyLittleUFO>();
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

        // Each behavior is added as many times as its weight, so its chance is its weight over the
        // total: with 10, 10 and 10, each has a 1 in 3 chance. At least one weight must be
        // positive, or GenerateAiCommand has no entry to draw.
        for( int i = 0; i < MoveProbability; ++i )
            randomList.Add( BEHAVIOR.MOVE );
        for( int i = 0; i < AttackProbability; ++i )
            randomList.Add( BEHAVIOR.ATTACK );
        for( int i = 0; i < TauntProbability; ++i )
            randomList.Add( BEHAVIOR.TAUNT );
    }

    protected override void GenerateAiCommand() {
        //튜토리얼 체크
        if(!Game.instance.playerData.tutorialDone[(int)TutorialManager.TUTTYPE.SKILL_SLOT_UPGRADE_TUTORIAL] || !Game.instance.playerData.tutorialDone[(int)TutorialManager.TUTTYPE.COST_UPGRADE_TUTORIAL]) {
            if (StageManager.Instance.waveCnt == 4) {
                return;
            }
        }

        int randomNum = UnityEngine.Random.Range( 0,  randomList.Count );
        BEHAVIOR behavior = (BEHAVIOR)randomList[ randomNum ];
        switch( behavior ) {
        case BEHAVIOR.MOVE :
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
