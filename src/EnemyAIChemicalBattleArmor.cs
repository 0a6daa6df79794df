/*
 * Drives the chemical battle armor. Start fixes the idle wait at one second and fills a weighted
 * list in which skill dominates. GenerateAiCommand draws one behavior per call and queues its
 * command sequence, and the move and skill sequences carry extra IDLE commands around the action.
 */
using UnityEngine;

public class EnemyAIChemicalBattleArmor : EnemyAIBase
{
	public int MoveProbability = 10;
	public int AttackProbability = 10;
	public int TauntProbability = 10;
	/// <summary>
	/// With the other three weights at 10, skill fills 100 of 130 entries, about 77% of draws.
	/// </summary>
	public int SkillProbability = 100;

    protected override void Start()
    {
		base.Start();

		// Equal bounds make Random.Range return exactly 1, so the first wait is fixed.
		MinIdleWaitTime = 1f;
		MaxIdleWaitTime = 1f;

		enemyControl = GetComponent<EnemyChemicalBattleArmor>();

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

        switch (behaviorIndex)
        {
            case BEHAVIOR.MOVE:
                // The move sequence starts with IDLE before MOVE_PATTERN.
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
            case BEHAVIOR.SKILL:
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ROTATE_TO_FRONT));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.SKILL));
                // Three IDLE commands follow SKILL, so this sequence is five commands long against
                // three for each other behavior.
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                break;
        }
    }

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// These setters only change the fields. The randomList entries added in Start stay as they
	/// were.
	/// </summary>
	public override void SetAttackProb(int p) { AttackProbability = p; }
	public override void SetSkillProb(int p) { SkillProbability = p; }
	public override void SetTauntProb(int p) { TauntProbability = p; }
	public override void SetMoveProb(int p) { MoveProbability = p; }
}
