/*
 * Gives the chick only two behaviors, moving and taunting. They are drawn from a weighted list
 * built in Start and queued as commands by GenerateAiCommand.
 */
using UnityEngine;

public class EnemyAIChick : EnemyAIBase
{
	public int MoveProbability = 10;
	public int TauntProbability = 10;

    protected override void Start()
    {
		base.Start();

		// These are set before waitTime is drawn, giving a first wait of 0.01 to 0.03 seconds.
		MinIdleWaitTime = 0.01f;
		MaxIdleWaitTime = 0.03f;

		enemyControl = GetComponent<EnemyChicken>();

		waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);
		for(int i=0; i<MoveProbability; i++)
			randomList.Add(BEHAVIOR.MOVE);
		for(int i=0; i<TauntProbability; i++)
			randomList.Add(BEHAVIOR.TAUNT);
    }

    protected override void GenerateAiCommand()
    {
        // Default weights of 10 each make move and taunt equally likely. With no setters, the
        // weights change only through the public fields.
        int randomIndex = Random.Range(0, randomList.Count);
        BEHAVIOR behaviorIndex = (BEHAVIOR)randomList[randomIndex];

        switch (behaviorIndex)
        {
            case BEHAVIOR.MOVE:
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_PATTERN));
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
}
