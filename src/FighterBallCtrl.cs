/*
 * Fighter ball skill that, for a time set by skill level, enlarges the model and collider, plays
 * hand flames and the "fight" animation, and shields the ball from the weak debuff. SkillOver
 * restores the base size and effects. GetBaseAtk combines item, endless and buff bonuses, and
 * drops to 1 while the ball is weakened outside the skill.
 */
using UnityEngine;

public class FighterBallCtrl : BallCtrl
{
	public float[] SP_SKILL_LASTING_TIME = new float[] { 10f, 12f, 14f };
	public float[] SIZE_LEVEL = new float[] { 2f, 2f, 2f, 2f, 2f, 2f };

	private float baseSize = 1.5f;
	private float baseColliderRadius = 3f;

	private ParticleSystem skillFlame1;
	private ParticleSystem skillFlame2;

  	private Animator fighterAnimator;


	protected override void Start()
	{
		voicePreName = "fightcat";
		voiceVariety = new int[] { 2, 1 };

		base.Start();

  		fighterAnimator = transform.FindChild("ball/ball").GetComponent<Animator>();
		skillFlame1 = tr.FindChild("ball").FindChild("ball").FindChild("hand_L").GetChild(0).GetComponent<ParticleSystem>();
		skillFlame2 = tr.FindChild("ball").FindChild("ball").FindChild("hand_R").GetChild(0).GetComponent<ParticleSystem>();
	}


	public override void LaunchSkill(float stillTime = 0.5f)
	{
        base.LaunchSkill(stillTime);
		// add fighter effect
		skillFlame1.Play();
		skillFlame2.Play();
  		fighterAnimator.CrossFade("fight", 0f);

		skillTimeLeft = SP_SKILL_LASTING_TIME[(int)skillLevel - 1];

		// With baseSize 1.5 and SIZE_LEVEL 2, the model scale becomes 3 and the collider radius 3
		// * 2 = 6.
		tr.FindChild("ball").localScale = new Vector3(baseSize * SIZE_LEVEL[(int)skillLevel - 1], baseSize * SIZE_LEVEL[(int)skillLevel - 1], baseSize * SIZE_LEVEL[(int)skillLevel - 1]);

		tr.GetComponent<SphereCollider>().radius = baseColliderRadius * SIZE_LEVEL[(int)skillLevel - 1];

		// if the fighter ball is in weak state, break it
		if (weakBuffTime > 0) weakBuffTime = 0.01f;
	}

	public override void SkillOver()
	{
		// stop fighter effect
		skillFlame1.Stop();
		skillFlame2.Stop();
  		fighterAnimator.CrossFade("Init", 0f);

		tr.FindChild("ball").localScale = new Vector3(baseSize, baseSize, baseSize);

		tr.GetComponent<SphereCollider>().radius = baseColliderRadius;

		base.SkillOver();
	}
	
    public override int GetBaseAtk()
    {
        // The upper bound gets +1 because the integer Random.Range excludes its maximum.
        int atk = UnityEngine.Random.Range(atkTableMin[level], atkTableMax[level] + 1);
        if (Game.instance.activeGameItem[7])
        {
            // Attack rises as HP falls, with a multiplier of 2 minus the HP fraction; half HP
            // gives 1.5 times, full HP leaves it unchanged.
            float percent = (0f + PlayerCtrl.Instance.hp) / PlayerCtrl.Instance.getUserMaxHP();
            atk = (int)(atk * (2f - percent));
        }
        int finalAtk = atk;
        if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
        {
            finalAtk = atk + StageManager.Instance.endlessAtkPlus[Game.instance.endlessInGameAbilityLevel[4]];
        }
        if (PlayerCtrl.Instance.atkBuffTime > 0f)
        {
            // The buff bonus is based on atk before the endless bonus was added.
            finalAtk += (int)(atk * PlayerCtrl.Instance.atkBuffScale);
        }
        // a weakened ball only deals minimal damage unless its skill is active
        if (weakBuffTime > 0f && skillTimeLeft <= 0f)
        {
            finalAtk = 1;
        }
        return finalAtk;
    }

    public override void ApplyWeakBuff(float weakBuffScale, float weakBuffTime)
    {
        // While the skill runs, the weak debuff is ignored.
        if (skillTimeLeft > 0.0f)
        {
            return;
        }
        base.ApplyWeakBuff(weakBuffScale, weakBuffTime);
    }

}
