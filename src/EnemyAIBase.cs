/*
 * Drives an enemy's behavior from a first-in, first-out queue of AICommand steps that Update runs
 * one at a time. Update acts only when the waitTime countdown, scaled by the EnemyBase SpeedScale,
 * has reached zero and the model's Animator is in one of three idle states and not in a
 * transition. It then runs the next queued command, or calls GenerateAiCommand so a subclass can
 * refill the queue. ProcessAiCommand turns each command into a call on enemyControl, which
 * subclasses assign. A stun debuff holds the countdown at the remaining stun time, and trigger
 * contacts with other enemies go to obstacle handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyAIBase : MonoBehaviour {

    /// <summary>
    /// One queued step: a command plus an optional Vector3 or int payload; in the switch below only
    /// MOVE reads the Vector3, and intData is not read there.
    /// </summary>
    public class AICommand {
        public enum COMMAND {
            IDLE,
            ROTATE,
            ROTATE_TO_FRONT,
            MOVE,
            MOVE_SKILL_POS,
            CHECK_SKILL_POS,
            MOVE_PATTERN,
            COUCH,
            CHARGE,
            ATTACK,
            TAUNT,
            SKILL_PREPARE,
            SKILL,
            COMMAND_MAX
        }

        public COMMAND command;
        public Vector3 data;
        public int intData;

        public AICommand(COMMAND cmd) {
            command = cmd;
        }
        public AICommand(COMMAND cmd, Vector3 idata) {
            command = cmd;
            data = idata;
        }
        public AICommand(COMMAND cmd, int idata) {
            command = cmd;
            intData = idata;
        }
    }   // end of class AICommand

    /// <summary>
    /// Behaviors that subclasses draw from randomList, each expanding into a command sequence.
    /// </summary>
    public enum BEHAVIOR {
        MOVE,
        ATTACK,
        TAUNT,
        SKILL,
        IDLE,
        BEHAVIOR_MAX
    }

    /// <summary>
    /// Base Start leaves this unassigned; ProcessAiCommand calls through it, so a subclass must set
    /// it before the first command runs.
    /// </summary>
    protected EnemyBase enemyControl;

    public Vector3 skillPosition = Vector3.zero;
    public float skillPrepareTime = 0f;
    protected Animator animator;
    protected Queue<AICommand> aiCommandQueue = new Queue<AICommand>();
    /// <summary>
    /// Seconds left before the next command may start; the starting 5 delays the first command.
    /// </summary>
    protected float waitTime = 5f;

    public float MinIdleWaitTime = 0.2f;
    public float MaxIdleWaitTime = 3.0f;

    /// <summary>
    /// Full-path state hashes, compared with AnimatorStateInfo.nameHash to tell whether the model
    /// is idle or moving.
    /// </summary>
    public static int NAME_HASH_IDLE = Animator.StringToHash("Base Layer.Idle");
    public static int NAME_HASH_IDLE_2 = Animator.StringToHash("Base Layer.Idle2");
    public static int NAME_HASH_IDLE_3 = Animator.StringToHash("Base Layer.Idle3");
    public static int NAME_HASH_MOVE = Animator.StringToHash("Base Layer.Move");

    /// <summary>
    /// Weighted pool of BEHAVIOR values: a behavior added n times is n times as likely to be drawn
    /// as one added once.
    /// </summary>
    protected ArrayList randomList = new ArrayList();

    // Use this for initialization
    protected virtual void Start () {
        // Searches direct children for one named "model"; if there are several, the last one wins,
        // and with none the animator stays null and Update does nothing.
        foreach (Transform tr in transform) {
            if (tr.name == "model") {
                animator = tr.GetComponent<Animator>();
            }
        }
    }

    protected virtual void GenerateAiCommand() {}
	
	// Update is called once per frame
	protected virtual void Update () {

        if (animator != null) {
            AnimatorStateInfo animState = animator.GetCurrentAnimatorStateInfo(0);
            int name_hash = animState.nameHash;

            if (GetComponent<EnemyBase>().debuffType == EnemyBase.Debuff.STUN && GetComponent<EnemyBase>().debuffTimeLeft > 0f) {
                if (name_hash != NAME_HASH_IDLE && name_hash != NAME_HASH_IDLE_2 && name_hash != NAME_HASH_IDLE_3)
                {
                    animator.SetTrigger("StopMove");       
                }

                // Each stunned frame resets the countdown to the remaining stun, so no command can
                // start until the stun has run out.
                waitTime = GetComponent<EnemyBase>().debuffTimeLeft;
            }

            // Commands start only from a settled idle state; otherwise the check repeats next
            // frame with waitTime still at or below zero.
            if (waitTime <= 0f) {
                if (name_hash == NAME_HASH_IDLE || name_hash == NAME_HASH_IDLE_2 || name_hash == NAME_HASH_IDLE_3) {
                    if (!animator.IsInTransition(0)) {
                        if (aiCommandQueue.Count > 0) {
                            AICommand next = aiCommandQueue.Dequeue();
                            ProcessAiCommand(next);
                        } else {
                            GenerateAiCommand();
                        }
                    }
                }
            } else {
                // SpeedScale stretches the countdown: waitTime 1 with SpeedScale 0.5 takes two
                // seconds, and SpeedScale 0 holds it.
                waitTime -= Time.deltaTime * GetComponent<EnemyBase>().SpeedScale;
            }
        }
    }

    void OnTriggerEnterEnemy(Collider collider)
    {
        // Passes the other enemy's collider on to EnemyBase for obstacle handling.
        GetComponent<EnemyBase>().meetObstacle(collider);
    }

    void OnTriggerEnterItem(Collider collider)
    {
        // Moves the item by at most MoveSpeed times deltaTime toward the point one unit from this
        // enemy's center, on the line toward the item.
        Vector3 normal = (collider.transform.position - transform.position).normalized;
        Vector3 pushTo = Vector3.MoveTowards(collider.transform.position, transform.position + normal, GetComponent<EnemyBase>().MoveSpeed * Time.deltaTime);
        collider.transform.position = pushTo;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "tag_enemy" && animator != null)
        {
            // On first contact, the obstacle reaction happens only while the enemy is in the Move
            // state; OnTriggerStay below forwards every frame of contact in any state.
            if (animator.GetCurrentAnimatorStateInfo(0).nameHash == NAME_HASH_MOVE)
            {
                OnTriggerEnterEnemy(collider);
            }
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.tag == "tag_enemy")
        {
            OnTriggerEnterEnemy(collider);
        }
    }

    public void ClearCommandQueue() {
        aiCommandQueue.Clear();
    }

    protected virtual void ProcessAiCommand(AICommand aiCommand) {
        // While the player is fevering and catId is 1, every dequeued command is replaced by a
        // taunt and then dropped.
        if(PlayerCtrl.Instance.IsFevering() && Game.instance.playerData.catId == 1)
        {
            enemyControl.Taunt();
            return;
        }
        
        switch (aiCommand.command) {
            case AICommand.COMMAND.IDLE:
                // Random.Range with floats can return any value between the two bounds, including
                // both ends.
                waitTime = Random.Range(MinIdleWaitTime, MaxIdleWaitTime);
                break;
            case AICommand.COMMAND.ROTATE:
                break;
            case AICommand.COMMAND.ROTATE_TO_FRONT:
				enemyControl.RotateToFront();
                break;
            case AICommand.COMMAND.MOVE:
                // Only IDLE and MOVE set a wait; the other commands leave waitTime at or below
                // zero, so the next one starts as soon as the animator is idle again.
                waitTime = 0.5f;
                enemyControl.MoveToDest(aiCommand.data);
                break;
            case AICommand.COMMAND.MOVE_SKILL_POS:
                enemyControl.MoveToDest(skillPosition);
                break;
            case AICommand.COMMAND.MOVE_PATTERN:
                enemyControl.MoveToPattern();
                break;
            case AICommand.COMMAND.COUCH:
                break;
            case AICommand.COMMAND.CHARGE:
                break;
            case AICommand.COMMAND.ATTACK:
				enemyControl.LaunchAttack(0);
                break;
            case AICommand.COMMAND.TAUNT:
				enemyControl.Taunt();
                break;
            case AICommand.COMMAND.SKILL_PREPARE:
				enemyControl.SkillPrepare();
                break;
            case AICommand.COMMAND.SKILL:
				enemyControl.Skill();
                break;
        }
    }

    public void setWaitTime(float waitTime) {
        this.waitTime = waitTime;
    }

    /// <summary>
    /// Drops any pending plan and replaces it with face front, taunt, idle.
    /// </summary>
    public void ForceToTaunt() {
        aiCommandQueue.Clear();
        aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.ROTATE_TO_FRONT));
        aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.TAUNT));
        aiCommandQueue.Enqueue(new AICommand(AICommand.COMMAND.IDLE));
    }
    
    /// <summary>
    /// No-ops here; subclasses that weight their behaviors override them.
    /// </summary>
    public virtual void SetAttackProb(int p) { }
    public virtual void SetSkillProb(int p) { }
    public virtual void SetTauntProb(int p) { }
    public virtual void SetMoveProb(int p) { }
}
