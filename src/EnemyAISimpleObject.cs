using System;
using UnityEngine;

/// <summary>
/// 단순 물체가 AI 요청 할 때 사용하는 AI 로직
/// </summary>
public class EnemyAISimpleObject : EnemyAIBase {
    protected override void Start() {
        base.Start();

        // With both bounds at 99999 seconds the wait is effectively endless, so commands are
        // rarely requested.
        MinIdleWaitTime = 99999f;
        MaxIdleWaitTime = 99999f;

		enemyControl = GetComponent<EnemySimpleObject>();
        waitTime = UnityEngine.Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

    }

    /// <summary>
    /// Always queues a single IDLE so the queue is never left empty after a request.
    /// </summary>
    protected override void GenerateAiCommand() {
        //아무것도 하지 않는다.
        aiCommandQueue.Enqueue( new AICommand( AICommand.COMMAND.IDLE ) );
    }

    protected override void Update() {
        base.Update();
    }
}
