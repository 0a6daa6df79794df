using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Draws the day's missions once per calendar day, counts the reported actions and pays a
/// finished mission's reward when it is claimed. The state is kept per user in PlayerPrefs as
/// "yyyyMMdd|ids|counts"; a claimed mission's count is CLAIMED, below any condition, so a count
/// that has reached its condition always marks a reward still to claim.
/// </summary>
public class DailyMissionManager
{
    private const int MISSIONS_PER_DAY = 3;
    private const string PREF_KEY = "daily_mission";
    private const int CLAIMED = -1;

    public class DailyMissionInfo
    {
        public string date;
        public DailyMission[] dailyMission;
        public int[] count;

        public bool IsClaimed(int index)
        {
            return count[index] == CLAIMED;
        }
    }

    private static DailyMissionManager _instance;

    public static DailyMissionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DailyMissionManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Draws new missions when none were drawn today.
    /// </summary>
    public void TryGenerateNewMission()
    {
        LoadToday();
    }

    public DailyMissionInfo GetDailyMissionInfo()
    {
        return LoadToday();
    }

    /// <summary>
    /// Adds n to today's unclaimed missions of the type, up to their condition.
    /// </summary>
    public void TryToReportMission(DailyMission.TYPE type, int n)
    {
        DailyMissionInfo info = LoadToday();
        bool changed = false;
        for (int i = 0; i < info.dailyMission.Length; i++)
        {
            if (info.dailyMission[i].type != type || info.IsClaimed(i) || info.count[i] >= info.dailyMission[i].condition)
            {
                continue;
            }
            info.count[i] = Mathf.Min(info.count[i] + n, info.dailyMission[i].condition);
            changed = true;
        }
        if (changed)
        {
            Save(info);
        }
    }

    /// <summary>
    /// A finished run counts one for the FINISH_WAVES missions; other categories have no daily
    /// mission.
    /// </summary>
    public void TryToReportMission(MissionCategory category)
    {
        if (category == MissionCategory.FINISH_WAVES)
        {
            TryToReportMission(DailyMission.TYPE.FINISH_WAVES, 1);
        }
    }

    /// <summary>
    /// Whether today's mission at index is finished and its reward not yet claimed.
    /// </summary>
    public bool CanClaim(int index)
    {
        DailyMissionInfo info = LoadToday();
        return info.count[index] >= info.dailyMission[index].condition;
    }

    /// <summary>
    /// Pays the reward of today's mission at index once it is finished; false when it is not
    /// finished or already claimed.
    /// </summary>
    public bool ClaimReward(int index)
    {
        DailyMissionInfo info = LoadToday();
        DailyMission mission = info.dailyMission[index];
        if (info.count[index] < mission.condition)
        {
            return false;
        }
        info.count[index] = CLAIMED;
        Save(info);
        PlayerPrefs.Save();

        EventLog.FinishDailyMission(mission.id.ToString());
        new EventLogData().SaveEventData(EventLogData.EventType.GetAchieveReward, "daily mission:" + mission.id);
        switch (mission.rewardType)
        {
            case 0:
                StoreInventory.GiveItem("currency_coin", mission.rewardNum);
                break;
            case 1:
                StoreInventory.GiveItem("good_stamina", mission.rewardNum);
                break;
            case 2:
                StoreInventory.GiveItem("good_revive", mission.rewardNum);
                break;
            case 3:
                StoreInventory.GiveItem("good_time_revive", mission.rewardNum);
                break;
            default:
                StoreInventory.GiveItem(ShopScript.ballFragmentIds[mission.rewardType - 1000], mission.rewardNum);
                break;
        }
        return true;
    }

    private DailyMissionInfo LoadToday()
    {
        string today = DateTime.Now.ToString("yyyyMMdd");
        DailyMissionInfo info = Load();
        if (info == null || info.date != today)
        {
            info = Generate(today);
            Save(info);
        }
        return info;
    }

    private DailyMissionInfo Generate(string date)
    {
        List<DailyMission> pool = new List<DailyMission>(DailyMission.All);
        int n = Mathf.Min(MISSIONS_PER_DAY, pool.Count);
        DailyMissionInfo info = new DailyMissionInfo();
        info.date = date;
        info.dailyMission = new DailyMission[n];
        info.count = new int[n];
        for (int i = 0; i < n; i++)
        {
            int pick = UnityEngine.Random.Range(0, pool.Count);
            info.dailyMission[i] = pool[pick];
            pool.RemoveAt(pick);
        }
        return info;
    }

    private DailyMissionInfo Load()
    {
        string text = PlayerPrefs.GetString(Commonfunction.GetPrefKey(PREF_KEY), string.Empty);
        string[] parts = text.Split('|');
        if (parts.Length != 3)
        {
            return null;
        }
        string[] ids = parts[1].Split(',');
        string[] counts = parts[2].Split(',');
        if (counts.Length != ids.Length)
        {
            return null;
        }
        DailyMissionInfo info = new DailyMissionInfo();
        info.date = parts[0];
        info.dailyMission = new DailyMission[ids.Length];
        info.count = new int[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            int id;
            if (!int.TryParse(ids[i], out id) || !int.TryParse(counts[i], out info.count[i]))
            {
                return null;
            }
            info.dailyMission[i] = DailyMission.GetById(id);
            if (info.dailyMission[i] == null)
            {
                return null;
            }
        }
        return info;
    }

    private void Save(DailyMissionInfo info)
    {
        string[] ids = new string[info.dailyMission.Length];
        string[] counts = new string[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = info.dailyMission[i].id.ToString();
            counts[i] = info.count[i].ToString();
        }
        string text = info.date + "|" + string.Join(",", ids) + "|" + string.Join(",", counts);
        PlayerPrefs.SetString(Commonfunction.GetPrefKey(PREF_KEY), text);
    }
}
