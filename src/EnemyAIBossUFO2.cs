/*
 * Gives this UFO boss the same attack-or-idle choice as EnemyAIBossUFO, driving the EnemyBossUFO2
 * component. One weighted draw per call picks the commands to queue.
 */
using UnityEngine;

public class EnemyAIBossUFO2 : EnemyAIBase
{
	public int IdleProbability = 10;
	public int AttackProbability = 10;

    protected override void Start()
    {
		base.Start();

		// These are set before waitTime is drawn, so the first wait lies between 1 and 3 seconds.
		MinIdleWaitTime = 1f;
		MaxIdleWaitTime = 3f;

		enemyControl = GetComponent<EnemyBossUFO2>();

		waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);
		// Weights of 10 each give attack and idle even odds. Only AttackProbability can be changed
		// through a setter.
		for(int i=0; i<AttackProbability; i++)
			randomList.Add(BEHAVIOR.ATTACK);
		for(int i=0; i<IdleProbability; i++)
			randomList.Add(BEHAVIOR.IDLE);
    }

    protected override void GenerateAiCommand()
    {
        int randomIndex = Random.Range(0, randomList.Count);
        BEHAVIOR behaviorIndex = (BEHAVIOR)randomList[randomIndex];

        switch (behaviorIndex)
        {
            case BEHAVIOR.ATTACK:
                // ATTACK is queued without ROTATE_TO_FRONT and is followed by IDLE.
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ATTACK));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                break;
            case BEHAVIOR.IDLE:
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                break;
        }
    }

	protected override void Update()
	{
		base.Update();
	}

	public override void SetAttackProb(int p) { AttackProbability = p; }
}
