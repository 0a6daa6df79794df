/*
 * Picks this enemy's next action from a weighted list of move, attack and taunt and queues the
 * matching AI commands. Start shortens the idle wait range and fills randomList. GenerateAiCommand
 * draws one entry per call and enqueues a fixed command sequence for it.
 */
using UnityEngine;

public class EnemyAIBlackCatBlock : EnemyAIBase
{
	/// <summary>
	/// Weights, not percentages: each point adds one randomList entry, so the defaults give each of
	/// the three behaviors a one-in-three chance.
	/// </summary>
	public int MoveProbability = 10;
	public int AttackProbability = 10;
	public int TauntProbability = 10;

    protected override void Start()
    {
		base.Start();

		// The inherited range is replaced before waitTime is drawn, so the first wait falls
		// between 0.01 and 0.03 seconds.
		MinIdleWaitTime = 0.01f;
		MaxIdleWaitTime = 0.03f;

		enemyControl = GetComponent<EnemyBlackCatBlock>();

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
        int randomIndex = Random.Range(0, randomList.Count);
        BEHAVIOR behaviorIndex = (BEHAVIOR)randomList[randomIndex];

        switch (behaviorIndex)
        {
            case BEHAVIOR.MOVE:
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
        }
    }
	
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Start reads these weights only once. A value set afterwards does not change the entries
	/// already in randomList.
	/// </summary>
	public override void SetAttackProb(int p) { AttackProbability = p; }
	public override void SetTauntProb(int p) { TauntProbability = p; }
	public override void SetMoveProb(int p) { MoveProbability = p; }
}
