/*
 * Picks the black cat's next action from a weighted list and queues the AI commands that carry it
 * out. Start fills randomList with one entry per weight point, and GenerateAiCommand draws one
 * entry per call. Once the stage enemy count falls to one or less, the draw is overridden by
 * SKILL. GenerateCloneCommands then queues a move to skillPosition and the skill sequence.
 */
using UnityEngine;

public class EnemyAIBlackCat : EnemyAIBase
{
	/// <summary>
	/// Each point adds one entry to randomList. With all four weights at 10, each behavior is drawn
	/// 10 times out of 40, or 25%.
	/// </summary>
	public int MoveProbability = 10;
	public int AttackProbability = 10;
	public int TauntProbability = 10;
	public int SkillProbability = 10;

    protected override void Start()
    {
		base.Start();

		enemyControl = GetComponent<EnemyBlackCat>();	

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
		// The int overload of Random.Range excludes the upper bound, so every entry is equally
		// likely. At least one weight must be positive for a valid index to exist.
		int randomIndex = Random.Range(0, randomList.Count);		
		BEHAVIOR behaviorIndex = (BEHAVIOR)randomList[randomIndex];
		int count = StageManager.Instance.GetCertainEnemyCount(string.Empty, -1);
		// count == 1이면 SKILL, count == 0은 죽었다...
		if (count <= 1) behaviorIndex = BEHAVIOR.SKILL;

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
			GenerateCloneCommands();
			break;
		}		
	}
	
	void GenerateCloneCommands()
	{
		int count = StageManager.Instance.GetCertainEnemyCount(string.Empty, -1);
		// Stage 65534 returns before anything is queued, even when SKILL was forced by the enemy
		// count.
		if (Game.instance.ActiveStageId == 65534) return;

		// A random SKILL draw while more than one enemy remains falls through here and queues
		// nothing for that turn.
		if (count <= 1)
		{
			enemyControl.isSkilling = true ;
			if (enemyControl.transform.position != skillPosition)
			{
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_SKILL_POS));
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
			}
			aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ROTATE_TO_FRONT));
			aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.SKILL_PREPARE));
			aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.SKILL));
			aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_PATTERN));
			aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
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
