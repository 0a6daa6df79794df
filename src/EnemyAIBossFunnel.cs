/*
 * Runs the funnel on its own command loop. Start queues one MOVE_PATTERN, and Update handles a
 * queued command only when the animator exists and waitTime has run out. Until then it counts
 * waitTime down, scaled by SpeedScale.
 */
using UnityEngine;

public class EnemyAIBossFunnel : EnemyAIBase
{
    protected override void Start()
    {
		base.Start();

		MinIdleWaitTime = 0f;
		MaxIdleWaitTime = 0f;

		enemyControl = GetComponent<EnemyBossFunnel>();

		waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

		GenerateAiCommand();
    }

    protected override void GenerateAiCommand()
    {
		aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_PATTERN));
    }

	protected override void Update()
	{
		if( animator )
		{
			if (waitTime <= 0)
			{
				// An empty queue stays idle here until GenerateNextCommand adds another
				// MOVE_PATTERN.
				if (aiCommandQueue.Count > 0)
				{
					ProcessAiCommand(aiCommandQueue.Dequeue());
				}
			}
			else
			{
				waitTime -= Time.deltaTime * GetComponent<EnemyBase>().SpeedScale;
			}
		}
	}

    public void GenerateNextCommand()
    {
        GenerateAiCommand();
    }    
}
