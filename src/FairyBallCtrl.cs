/*
 * Fairy ball skill that freezes scaled time, plays an area effect sized by ball level and clears
 * all enemy bullets. Above configurable skill-level limits, it also interrupts all enemies and
 * forces each one to taunt. LaunchSkill drives this through ReleashSkill, which sizes and spawns
 * the effects.
 */
using UnityEngine;

public class FairyBallCtrl : BallCtrl
{
    public float[] SKILL_LEVEL_RANGE = new float[] {20f, 22f, 24f, 26f, 28f, 30f};

    public int aoeSkillLevelLimit = 0;
    public int charmLevelLimit = 0;

    private Transform vfxTr;
    private Animator skillAnimator;

    public GameObject[] skillParticle;

    protected override void Start()
    {
        // init voice
        voicePreName = "fairyball";
        voiceVariety = new int[] { 4, 2 };
        base.Start();

        isSkillTimeLimit = false;

        vfxTr = tr.FindChild("VFXSkill");
        skillAnimator = vfxTr.GetComponentInChildren<Animator>();
    }

    public override void LaunchSkill(float stillTime = 0.5f)
    {
        // SKILL_LEVEL_RANGE has six entries and is indexed by level, not skillLevel.
        ReleashSkill(SKILL_LEVEL_RANGE[level]);
        base.LaunchSkill(0.5f);

        PlayerCtrl.Instance.poisonSlowTime = 0f;

        StageManager.Instance.ClearAllBullets(true);
        // With both limits left at 0, any skillLevel of 1 or more triggers both the interrupt and
        // the taunt.
        if (skillLevel > aoeSkillLevelLimit)
        {
            StageManager.Instance.InterruptAllEnemy();
        }

        // charm part on high lv
        if (skillLevel > charmLevelLimit)
        {
            for (int i = StageManager.Instance.enemyList.Count - 1; i >= 0; i--)
            {
                GameObject go = StageManager.Instance.enemyList[i] as GameObject;
                if (go == null) continue;
                go.GetComponent<EnemyAIBase>().ForceToTaunt();
            }
        }
    }

    private void ReleashSkill(float skillRange)
    {
        PrepareForPlay(0.4f);

        Vector3 ranVec = Vector3.one;
        // Range 24 at level 2 gives a uniform scale of 2.4, used for both the skill VFX and the
        // spawned particle.
        ranVec *= skillRange / 10f;
        vfxTr.localScale = ranVec;

        skillAnimator.SetTrigger("Trigger_Skill");

        // Two ball levels share each effect prefab: levels 0-1 use index 0, levels 2-3 index 1,
        // and level 4 and up index 2.
        int effectLevel = level / 2;
        if (effectLevel > 2)
        {
            effectLevel = 2;
        }

        GameObject aoerange = Instantiate(skillParticle[effectLevel], tr.position, Quaternion.identity) as GameObject;
        aoerange.GetComponent<unTimeScaledParticle>().isPrepared = true;
        aoerange.transform.localScale = ranVec;
    }

    public void PrepareForPlay(float stillTime)
    {
        Time.timeScale = 0;
    }
}
