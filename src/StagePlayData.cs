/*
 * Accumulates per-stage statistics (score, coin, damage, hits, swipes, skills, per-turn and fever
 * maxima) through add methods and plain properties. resetStageData zeroes them and resets the
 * combo, fever and coin indicators. Unless the active stage id is 65534, it then reloads saved
 * player and stage data. When that save is past wave 0, it restores coin, HP/SP, fever, balls,
 * ability levels and continues, then saves user data.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePlayData  {
    public int currentPage = -1;
    public FooterScript.CurrentTag nextTag;

	private int stageScore = 0;
	private int stageCoin = 0;
	private int stageSoul = 0;
	private int stageExp = 0;	
	private int stageHitCount = 0;
    private int stageMaxRally = 0;
    private int stageBulletHitCount = 0;
    private int stageSkillCount = 0;
	private int stageSwipeCount = 0;
	
	private int stageDamage = 0;
	private int stageHurt = 0;

    
	private int turnMaxDamage = 0;
	private int turnMaxKill = 0;
	private int feverMaxDamage = 0;
	private int feverMaxKillCount = 0;
	private int maxDamagePerHit = 0;
	/// <summary>
	/// On resume, lastSwitchWave and lastSkillWave are set to the saved wave count, while
	/// lastDamageWave stays 0.
	/// </summary>
	public int lastSwitchWave;
    public int lastSkillWave;
	public int lastDamageWave;

    public bool isUserPausingGame;

    public Dictionary<string, int> stageEnemyCount = new Dictionary<string, int>();
	
	/// <summary>
	/// The add methods add without bounds checks, so a negative argument lowers the total. Totals
	/// go back to 0 only through resetStageData or the setters.
	/// </summary>
	public void addStageHurt(int damage)
	{
		stageHurt += damage;
	}
	
	public void addStageDamage(int damage)
	{
		stageDamage += damage;
	}
	
	public void addStageScore(int score) {
		stageScore += score;
	}
	public void addStageSoul(int soul) {
		stageSoul += soul;
	}
	
	public void addStageCoin(int coin) {
		stageCoin += coin;
	}	
	public void addStageHitCount(int hit) {
		stageHitCount += hit;
	}
    public void addStageBulletHitCount(int hitCount) {
         stageBulletHitCount += hitCount;
    }

	
	public void addStageSwipeCount(int cnt)
	{
		stageSwipeCount += cnt;
	}
	public void addStageSkillCount(int cnt)
	{
		stageSkillCount += cnt;
	}

    /// <summary>
    /// The maxima have plain setters; nothing here compares a new value with the old one, so the
    /// caller decides when to raise them.
    /// </summary>
    public int TurnMaxDamage
    {
		get {
			return turnMaxDamage;
		}
		set{
			turnMaxDamage = value;
		}
    }
	public int TurnMaxKill
    {
		get {
			return turnMaxKill;
		}
		set{
			turnMaxKill = value;
		}
    }
	public int FeverMaxDamage
    {
		get{
			return feverMaxDamage;
		}
		set{
			feverMaxDamage = value;
		}
    }
	public int FeverMaxKillCount
    {
		get{
			return feverMaxKillCount;
		}
		set{
			feverMaxKillCount = value;
		}
    }
	public int MaxDamagePerHit
    {
		get{
			return maxDamagePerHit;
		}
		set{
			maxDamagePerHit = value;
		}
    }
	public int StageDamage
    {
		get{
			return stageDamage;
		}
		set{
			stageDamage = value;
		}
    }	
	public int StageHurt
    {
		get{
			return stageHurt;
		}
		set{
			stageHurt = value;
		}
    }	
    public int StageScore
    {
		get{
			return stageScore;
		}
		set{
			stageScore = value;
		}
    }
    public int StageSoul
    {
		get{
			return stageSoul;
		}
		set{
			stageSoul = value;
		}
    }
    public int StageExp
    {
		get{
			return stageExp;
		}
		set{
			stageExp = value;
		}
    }
	public int StageCoin
    {
		get{
			return stageCoin;
		}
		set{
			stageCoin = value;
		}
    }
	public int StageHitCount
	{
		get {
			return stageHitCount;
		}
		set {
			stageHitCount = value;
		}
	}
    public int StageMaxRally
    {
        get
        {
            return stageMaxRally;
        }
        set
        {
            stageMaxRally = value;
        }
    }
    public int StageBulletHitCount
    {
        get
        {
            return stageBulletHitCount;
        }
        set
        {
            stageBulletHitCount = value;
        }
    }
    public int StageSkillCount
    {
        get {
            return stageSkillCount;
        }
        set
        {
            stageSkillCount = value;
        }
    }
    public int StageSwipeCount {
        get { 
            return stageSwipeCount;
        }
        set {
            stageSwipeCount = value;
        }
    }

    /// <summary>
    /// Fields are zeroed first, so a run that is not resumed starts from zeros. turnMaxDamage and
    /// turnMaxKill are not cleared here and keep their last values.
    /// </summary>
    public void resetStageData() {

		stageCoin = 0;
	    stageScore = 0;
        stageSoul = 0;
        stageExp = 0;
        stageMaxRally = 0;
		stageHitCount = 0;
        stageBulletHitCount = 0;
        stageSkillCount = 0;
		stageSwipeCount = 0;
		stageDamage = 0;
		stageHurt = 0;
		feverMaxDamage = 0;
		feverMaxKillCount = 0;
		maxDamagePerHit = 0;
		stageEnemyCount.Clear();
        lastSkillWave = 0;
        lastSwitchWave = 0;
		lastDamageWave = 0;
        // The indicator singletons are reached through Instance without null checks, so they must
        // exist before this runs.
        ComboIndicator.Instance.ResetMaxCombo();
        ComboIndicator.Instance.ResetCombo();
        FeverIndicator.Instance.ResetFever();
        CoinIndicator.Instance.Reset();

		
		// Stage id 65534 returns after the zeroing and indicator resets, skipping every
		// save-restore step.
		if(Game.instance.ActiveStageId == 65534)
			return;
		
		//恢复数据
		Game.instance.LoadPlayerSaveData();
        Game.instance.LoadStageSaveData();

        // Ability levels are zeroed in place before the save check, so a run with no save or a
        // wave-0 save starts with every level at 0.
        for (int i = 0; i < Game.instance.endlessInGameAbilityLevel.Length; ++i) {
            Game.instance.endlessInGameAbilityLevel[i] = 0;
        }

		if(Game.instance.playerSaveData != null && 
           Game.instance.stageSaveData != null)
		{
            // With a saved wave count of 0, the temp data is removed and the zeroed state is kept.
            if (Game.instance.stageSaveData.waveCnt == 0) {
                Game.instance.RemoveTempData();
                return;
            }
	      
			lastSkillWave= Game.instance.stageSaveData.waveCnt;
            lastSwitchWave = Game.instance.stageSaveData.waveCnt;
			
			stageCoin = Game.instance.stageSaveData.coin;
            CoinIndicator.Instance.AddTargetNumber(stageCoin);

			// HP comes from the player save and SP from the stage save; 6 is passed unchanged as
			// the third argument.
			PlayerCtrl.Instance.SetHpAndSp(Game.instance.playerSaveData.HP, 
			                 Game.instance.stageSaveData.SP, 
			                 6);
            // The saved Fever value goes to FeverChange minus 1, so a saved 3 becomes 2.
            FeverIndicator.Instance.FeverChange(Game.instance.stageSaveData.Fever - 1);
			
			Game.instance.playerData.firstBallId = Game.instance.stageSaveData.firstBall;
			Game.instance.playerData.secondBallId = Game.instance.stageSaveData.secondBall;

            // The array reference is replaced, not copied into, so later writes to
            // endlessInGameAbilityLevel also change stageSaveData.abilityLevel.
            Game.instance.endlessInGameAbilityLevel = Game.instance.stageSaveData.abilityLevel;

            StageManager.Instance.continueTimeLeft = Game.instance.playerSaveData.continueLeft;

			Game.instance.saveLocalUserData();
		}
	}

	/// <summary>
	/// Returns an empty string whatever isWin is.
	/// </summary>
	public string getResultText(bool isWin)
	{
		
		string resultText = string.Empty;
		
		return resultText;
	}
	
	
}
