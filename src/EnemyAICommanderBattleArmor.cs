/*
 * Drives the commander battle armor with a weighted choice of move, attack or taunt, each queued
 * as a short command sequence. Start fixes the idle wait at one second before filling randomList.
 */
using UnityEngine;

public class EnemyAICommanderBattleArmor : EnemyAIBase
{
	public int MoveProbability = 10;
	public int AttackProbability = 10;
	public int TauntProbability = 10;

    protected override void Start()
    {
		base.Start();

		MinIdleWaitTime = 1f;
		// Equal bounds make the first wait exactly one second.
		MaxIdleWaitTime = 1f;

		enemyControl = GetComponent<EnemyCommanderBattleArmor>();

		waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);
		for(int i=0; i<MoveProbability; i++)
			randomList.Add(BEHAVIOR.MOVE);
		for(int i=0; i<AttackProbability; i++)
			randomList.Add(BEHAVIOR.ATTACK);
		for(int i=0; i<TauntProbability; i++)
			randomList.Add(BEHAVIOR.TAUNT);
    }

    protected override void GenerateAiCommand()
    {
        // With the default weights, each of the three behaviors is drawn with probability 10/30.
        // At least one weight must be positive for the index to be valid.
        int randomIndex = Random.Range(0, randomList.Count);
        BEHAVIOR behaviorIndex = (BEHAVIOR)randomList[randomIndex];

        switch (behaviorIndex)
        {
            case BEHAVIOR.MOVE:
                // The move sequence opens with IDLE before MOVE_PATTERN.
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_PATTERN));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                break;
            case BEHAVIOR.ATTACK:
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ROTATE_TO_FRONT));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ATTACK));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                break;
            case BEHAVIOR.TAUNT:
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ROTATE_TO_FRONT));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.TAUNT));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                break;
			// Start never adds SKILL to randomList, so the draw does not reach this branch. If it
			// did, no command would be queued.
			case BEHAVIOR.SKILL:
				break;
        }
    }

	protected override void Update()
	{
		base.Update();
	}

	public override void SetAttackProb(int p) { AttackProbability = p; }
	public override void SetTauntProb(int p) { TauntProbability = p; }
	public override void SetMoveProb(int p) { MoveProbability = p; }
}
