/*
 * Keeps per-user achievement counters in PlayerPrefs and pushes matching progress to
 * GameCenterManager. Game code calls SetAchiveMaxCnt for best-ever values or AddAchiveCnt for
 * running totals. Both read the stored count, write the new one under a key from
 * Commonfunction.GetPrefKey, then hand the raw counter name to TryToReportAchievement, which turns
 * it into percentages against fixed targets. Separately, GetAchievementStatus tracks each
 * achievement's Unfinished/Finished/Rewarded state under a "status_"-prefixed key and promotes it
 * once remote progress reaches 100. Start sets Instance and loads the JSON config table into
 * dictConfig.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

// 업적
public class AchievementManager : MonoBehaviour {
	/// <summary>
	/// Returns null until this component's Start has run; a later Start on another
	/// AchievementManager replaces it.
	/// </summary>
	public static AchievementManager Instance
	{
		get {
			return _instance;
		}
	}
	private static AchievementManager _instance;

    private static Dictionary<string, int> cachedCounts;

    /// <summary>
    /// Config rows from the JSON asset keyed by id, filled by ReadConfigs; when an id repeats, the
    /// last row wins.
    /// </summary>
    public Dictionary<string, Config> dictConfig = new Dictionary<string, Config>();

    /// <summary>
    /// Stored in PlayerPrefs as its int value (0, 1, 2), so reordering the members would change
    /// what saved statuses mean.
    /// </summary>
    public enum AchieveStatus
    {
        Unfinished = 0,
        Finished,
        Rewarded
    }
    /// <summary>
    /// Filled by LitJson, which matches JSON properties to these public fields by name.
    /// </summary>
    public class Config
    {
        public int index;
        public string id;
        public int condition;
        public string title;
        public string desc;
        public int type;
        public int count;
    }
	// Use this for initialization
	void Start () {
		_instance = this;

		ReadConfigs ();
	}

	void ReadConfigs() {
		// Loads Resources/Json/achievements as text; the asset must exist, because ta.text is read
		// with no null check before dictConfig gets any rows.
		TextAsset ta = Resources.Load ("Json/achievements", typeof(TextAsset)) as TextAsset;
        List<Config> tempConfigs = JsonMapper.ToObject<List<Config>>(ta.text);
        foreach (var config in tempConfigs)
        {
            dictConfig[config.id] = config;
        }
	}

	/// <summary>
	/// Maps a counter name to its PlayerPrefs key through Commonfunction.GetPrefKey; only the
	/// PlayerPrefs calls use the mapped key, while reporting keeps the raw name.
	/// </summary>
	string UserKey(string key) {
        return Commonfunction.GetPrefKey(key);
	}

	/// <summary>
	/// Stores newValue only when it beats the stored value, so the counter keeps a best-ever
	/// figure: with 12 stored, newValue 15 is written and reported, while 10 or 12 returns with
	/// nothing written or reported. A missing key counts as 0, so a first newValue of 0 or less is
	/// dropped.
	/// </summary>
	public void SetAchiveMaxCnt(string key, int newValue, bool forceSaveToDisk = false) {
		var prefKey = UserKey(key);

		// 원래값.
		int oldValue = 0;
		if(PlayerPrefs.HasKey(prefKey)) {
			oldValue = PlayerPrefs.GetInt(prefKey);
		}

		// 겹칠땐 무시.
		if(newValue <= oldValue) {
			return;
		}

		PlayerPrefs.SetInt(prefKey, newValue);

        Debug.Log("SetAchiveMaxCnt newValue:" + newValue + " key:" + prefKey);

		// 플랫폼 업적 갱신 시도.
		TryToReportAchievement(key, oldValue, newValue);

		// PlayerPrefs.Save flushes to disk now; without it the write stays in memory until Unity
		// saves on its own.
		if(forceSaveToDisk) {
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Adds addValue to the stored count, with a missing key counting as 0, and reports the sum;
	/// for example, 5 stored plus 3 writes and reports 8.
	/// </summary>
	public void AddAchiveCnt(string key, int addValue, bool forceSaveToDisk = false) {
		var prefKey = UserKey(key);

		// 원래값.
		int oldValue = 0;
		if(PlayerPrefs.HasKey(prefKey)) {
			oldValue = PlayerPrefs.GetInt(prefKey);
		}

		// 오버플로우.
		if(oldValue > int.MaxValue - addValue) {
			// Reached when the sum would pass int.MaxValue, e.g. int.MaxValue - 1 stored plus 2;
			// the counter is left unchanged and nothing is reported.
			return;
		}

		int newValue = oldValue + addValue;
		PlayerPrefs.SetInt(prefKey, newValue);

		// 플랫폼 업적 갱신 시도.
		TryToReportAchievement(key, oldValue, newValue);

		if(forceSaveToDisk) {
			PlayerPrefs.Save();
		}
	}

    /// <summary>
    /// Switches on the raw counter name and reports newValue as a percentage of each listed target
    /// through GetAchievementProgress, passing newValue along too; names with no case report
    /// nothing. Every target in a case is reported on every update: wave_cnt at 25 sends 100 to the
    /// 10- and 20-wave entries, 83 to the 30-wave one and 50 to the 50-wave one.
    /// </summary>
    private void TryToReportAchievement(string typeKey, int oldValue, int newValue)
    {
        switch (typeKey)
        {
            case "wave_cnt":
                Debug.Log("ReportAchievement ACHIEVEMENT_WAVE_CNT  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_wave_clear_1", AchievementManager.GetAchievementProgress(newValue, 10.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_wave_clear_2", AchievementManager.GetAchievementProgress(newValue, 20.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_wave_clear_3", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_wave_clear_4", AchievementManager.GetAchievementProgress(newValue, 40.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_wave_clear_5", AchievementManager.GetAchievementProgress(newValue, 50.0f), newValue);
                break;
            case "staff_cnt":
                GameCenterManager.ReportAchievement("cubecat_staff_wave_clear", AchievementManager.GetAchievementProgress(newValue, 1.0f), newValue);
                break;
            case "enemy_cnt":
                Debug.Log("ReportAchievement ACHIEVEMENT_ENEMY_CNT  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_killer_1", AchievementManager.GetAchievementProgress(newValue, 100.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_killer_2", AchievementManager.GetAchievementProgress(newValue, 500.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_killer_3", AchievementManager.GetAchievementProgress(newValue, 1000.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_killer_4", AchievementManager.GetAchievementProgress(newValue, 5000.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_killer_5", AchievementManager.GetAchievementProgress(newValue, 10000.0f), newValue);
                break;
            case "revive_cnt":
                Debug.Log("ReportAchievement ACHIEVEMENT_REVIVE_CNT  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_revive_1", AchievementManager.GetAchievementProgress(newValue, 10.0f), newValue);
                break;
            case "teleport_cnt":
                Debug.Log("ReportAchievement ACHIEVEMENT_TELEPORT_CNT  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_teleport_1", AchievementManager.GetAchievementProgress(newValue, 10.0f), newValue);
                break;
            case "unlock_cnt":
                Debug.Log("ReportAchievement ACHIEVEMENT_UNLOCK_CNT  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_unlock_1", AchievementManager.GetAchievementProgress(newValue, 4.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_unlock_2", AchievementManager.GetAchievementProgress(newValue, 6.0f), newValue);
                break;
            case "punk_wave_cnt":
                Debug.Log("ReportAchievement ACHIEVEMENT_PUNK_WAVE_CNT  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_punk_wave_clear_3", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "robot_wave_cnt":
                GameCenterManager.ReportAchievement("cubecat_robot_wave_clear_3", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "dog_wave_cnt":
                GameCenterManager.ReportAchievement("cubecat_dog_wave_clear_3", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "star_cnt":
                GameCenterManager.ReportAchievement("cubecat_ball_upgrade_1", AchievementManager.GetAchievementProgress(newValue, 5.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_ball_upgrade_2", AchievementManager.GetAchievementProgress(newValue, 10.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_ball_upgrade_3", AchievementManager.GetAchievementProgress(newValue, 20.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_ball_upgrade_4", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_ball_upgrade_5", AchievementManager.GetAchievementProgress(newValue, 40.0f), newValue);
                break;
            case "skill_cnt_0":
                Debug.Log("ReportAchievement ACHIEVEMENT_SKILL_CNT_0  newValue:" + newValue);
                GameCenterManager.ReportAchievement("cubecat_skill_use_0", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_1":
                GameCenterManager.ReportAchievement("cubecat_skill_use_1", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_2":
                GameCenterManager.ReportAchievement("cubecat_skill_use_2", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_3":
                GameCenterManager.ReportAchievement("cubecat_skill_use_3", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_4":
                GameCenterManager.ReportAchievement("cubecat_skill_use_4", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_5":
                GameCenterManager.ReportAchievement("cubecat_skill_use_5", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_6":
                GameCenterManager.ReportAchievement("cubecat_skill_use_6", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "skill_cnt_7":
                GameCenterManager.ReportAchievement("cubecat_skill_use_7", AchievementManager.GetAchievementProgress(newValue, 30.0f), newValue);
                break;
            case "coin_all":
                GameCenterManager.ReportAchievement("cubecat_coin_get_1", AchievementManager.GetAchievementProgress(newValue, 1000.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_coin_get_2", AchievementManager.GetAchievementProgress(newValue, 10000.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_coin_get_3", AchievementManager.GetAchievementProgress(newValue, 50000.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_coin_get_4", AchievementManager.GetAchievementProgress(newValue, 100000.0f), newValue);
                break;
            case "chicken_cnt":
                GameCenterManager.ReportAchievement("cubecat_chicken_killer_1", AchievementManager.GetAchievementProgress(newValue, 1.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_chicken_killer_2", AchievementManager.GetAchievementProgress(newValue, 10.0f), newValue);
                break;
            case "max_combo":
                GameCenterManager.ReportAchievement("cubecat_combo_1", AchievementManager.GetAchievementProgress(newValue, 15.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_combo_2", AchievementManager.GetAchievementProgress(newValue, 50.0f), newValue);
                GameCenterManager.ReportAchievement("cubecat_combo_3", AchievementManager.GetAchievementProgress(newValue, 99.0f), newValue);
                break;
        }
    }

    //타입별 업적 완료 여부 확인
    public AchieveStatus GetAchievementStatus(string achievementID, int condition)
    {
        // The first read creates the status key at 0 (Unfinished), so every queried id ends up
        // with a saved entry.
        if(!PlayerPrefs.HasKey(GetLocalAchieveStatusKey(achievementID)))
        {
            PlayerPrefs.SetInt(GetLocalAchieveStatusKey(achievementID), 0);
        }
        AchieveStatus status = (AchieveStatus)PlayerPrefs.GetInt(GetLocalAchieveStatusKey(achievementID), 0);

        int achieveProgress = 0;

        // Remote progress is read on every call; here only whether it is at least 100 matters.
        achieveProgress = GameCenterManager.GetRemoteAchievementProgress(achievementID);

        // Only promotes Unfinished to Finished; a Finished or Rewarded status is returned as
        // stored and never moved back.
        if(achieveProgress >= 100 && status==AchieveStatus.Unfinished)
        {
            SetAchievementStatus(achievementID, AchievementManager.AchieveStatus.Finished);
            status = AchievementManager.AchieveStatus.Finished;
        }
        return status;
    }

    //업적 완료 처리
    public void SetAchievementStatus(string achievementID, AchieveStatus status)
    {
        // Writes the enum's int value; once Rewarded is stored, GetAchievementStatus leaves it
        // alone because it promotes only Unfinished.
        PlayerPrefs.SetInt(GetLocalAchieveStatusKey(achievementID), (int)status);
    }
   
    public static string GetLocalAchieveStatusKey(string achieveID)
    {
        // The status_ prefix keeps this entry under a different key from the one
        // GameCenterManager.GetLocalAchieveCacheKey returns.
        return "status_" + GameCenterManager.GetLocalAchieveCacheKey(achieveID);
    }
    /// <summary>
    /// Converts a count to a whole percentage. At or above the target it is 100; otherwise it is
    /// value / target * 100 rounded by Convert.ToInt64, so 7 of 10 gives 70 and 1 of 3 gives 33.
    /// </summary>
    static long GetAchievementProgress(int value, float requireClearValue)
    {
        long progress = 0;
        if(value >= requireClearValue)
            progress = 100;
        else
            progress = System.Convert.ToInt64(((value / requireClearValue)) * 100f);
        return progress;
    }
}
