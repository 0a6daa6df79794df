/*
 * Chooses EnemyBattleArmor behaviors by weighted random draw and expands each into a command
 * sequence for the base queue. Start builds randomList with one entry per unit of each probability
 * field, so with all four at 10 each behavior has a one-in-four chance. The probability setters
 * only change the fields, and since randomList is filled only in Start, values set later do not
 * change the weights.
 */
using UnityEngine;

public class EnemyAIBattleArmor : EnemyAIBase {

    public int MoveProbability = 10;
    public int AttackProbability = 10;
    public int TauntProbability = 10;
    public int SkillProbability = 10;

	// Use this for initialization
	protected override void Start () {
        base.Start();
        // Equal bounds make every IDLE command wait exactly one second.
        MinIdleWaitTime = 1f;
        MaxIdleWaitTime = 1f;
		// Assigned before any command can run, because the base Update acts only once waitTime has
		// counted down.
		enemyControl = GetComponent<EnemyBattleArmor>();
		waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);

		for (int i = 0; i < MoveProbability; ++i) {
			randomList.Add(BEHAVIOR.MOVE);
		}
		for (int i = 0; i < AttackProbability; ++i) {
			randomList.Add(BEHAVIOR.ATTACK);
		}
		for (int i = 0; i < TauntProbability; ++i) {
			randomList.Add(BEHAVIOR.TAUNT);
		}
		for (int i = 0; i < SkillProbability; ++i) {
			randomList.Add(BEHAVIOR.SKILL);
		}
	}

	protected override void GenerateAiCommand() {
        // The int overload excludes the upper bound, so r is a valid index; this needs at least
        // one nonzero probability, since an empty list makes the read below throw.
        int r = UnityEngine.Random.Range(0, randomList.Count);
        BEHAVIOR action = (BEHAVIOR)randomList[r];

		switch (action) {
			case BEHAVIOR.MOVE:
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
				// MOVE_PATTERN is wrapped in idles, giving a one-second pause before and after the
				// pattern.
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.MOVE_PATTERN));
				aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
			break;
			case BEHAVIOR.ATTACK:
				// Attack, taunt and skill all turn to face front first.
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
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                // The three trailing idles give three seconds of rest after a skill at this
                // class's fixed one-second wait.
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
                aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
			break;
		}
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

    public override void SetAttackProb(int p)
    {
        AttackProbability = p;
    }

    public override void SetSkillProb(int p)
    {
        SkillProbability = p;
    }

    public override void SetTauntProb(int p)
    {
        TauntProbability = p;
    }

    public override void SetMoveProb(int p)
    {
        MoveProbability = p;
    }
}
