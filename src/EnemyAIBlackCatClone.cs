/*
 * Drives a black cat clone that draws move, attack, taunt or skill from a weighted list and queues
 * commands for the result. The skill path asks for a dummy in the first free slot tied to the
 * clone's WayFinder rectangle. ForceToAttack lets outside code discard the pending queue and
 * attack at once.
 */
using UnityEngine;

public class EnemyAIBlackCatClone : EnemyAIBase
{
	public int MoveProbability = 10;
	public int AttackProbability = 10;
	public int TauntProbability = 10;
	public int SkillProbability = 10;

	/// <summary>
	/// Number of dummy slots checked per rectangle. The id formula spaces rectangles three apart,
	/// so ids stay unique across rectangles only while this is at most 3.
	/// </summary>
	public int MaxDummyNumber = 3;

	protected override void Start()
    {
		base.Start();

		// A zero range makes the first wait exactly zero.
		MinIdleWaitTime = 0f;
		MaxIdleWaitTime = 0f;

		enemyControl = GetComponent<EnemyBlackCatClone>();

		waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);
		for(int i=0; i<MoveProbability; i++)
			randomList.Add(BEHAVIOR.MOVE);
		for(int i=0; i<AttackProbability; i++)
			randomList.Add(BEHAVIOR.ATTACK);
		for(int i=0; i<TauntProbability; i++)
			randomList.Add(BEHAVIOR.TAUNT);
		for(int i=0; i<SkillProbability; i++)
			randomList.Add(BEHAVIOR.SKILL);
    }

    protected override void GenerateAiCommand()
	{
		int randomIndex = Random.Range(0, randomList.Count);		
		BEHAVIOR behaviorIndex = (BEHAVIOR)randomList[randomIndex];

		switch(behaviorIndex)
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
		case BEHAVIOR.SKILL:
			GenerateDummyCommands();
			break;
		}		
	}

	public void ForceToAttack()
	{
		// Clearing first drops any sequence in progress. Unlike the random ATTACK path, no
		// ROTATE_TO_FRONT is queued.
		aiCommandQueue.Clear();
		aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ATTACK));
		aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
	}
	
	void GenerateDummyCommands()
	{
		int rectNumber = GetComponent<WayFinder>().rectNum;
		for(int i = 0; i < MaxDummyNumber; i++)
		{
			// For example, rectNum 2 gives ids 9, 10 and 11. The first id with no counted
			// enemyBlackCatDummy is used.
			int id = (rectNumber + 1) * 3 + i;
			int count = StageManager.Instance.GetCertainEnemyCount("enemyBlackCatDummy", id);
			// If every slot already has a dummy, the SKILL draw queues nothing.
			if(count == 0)
			{
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.SKILL, id));
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_PATTERN));
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
				break;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void SetAttackProb(int p) { AttackProbability = p; }
	public override void SetSkillProb(int p) { SkillProbability = p; }
	public override void SetTauntProb(int p) { TauntProbability = p; }
	public override void SetMoveProb(int p) { MoveProbability = p; }
}
