using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile, saved whole with BinaryFormatter as user_data.gd (see Game.InitPlayData for
/// the starting values).
/// </summary>
[Serializable]
public class PlayerData
{
    public string name;
    public string guid;
    public string settingLanguage;
    public bool settingTutorialOn;
    public bool staffFinished;

    public int exp;
    public int playCount;
    public int rateFlag;

    // Unix seconds of the last ad or gift taken, and how many were taken.
    public int freeCoinAdsGotTimestamp;
    public int freeCoinAdsCount;
    public int freeCoinCount;
    public int freeStaminaAdsGotTimestamp;
    public int pausePopupAdsTimestamp;

    public int staminaStartTime;
    public int staminaMax;
    public int realStaminaStartTime;
    public int realStaminaSecondsMax;

    /// <summary>
    /// Best wave cleared and highest wave unlocked, by cat id.
    /// </summary>
    public int[] stageCleared;
    public int[] stageUnlocked;

    public int firstBallId;
    /// <summary>
    /// -1 when no second ball is equipped.
    /// </summary>
    public int secondBallId;
    public int catId;

    /// <summary>
    /// Totals given per item id (1 coins, 4 rubies, 6 stamina).
    /// </summary>
    public Dictionary<int, int> item;
    /// <summary>
    /// Owned balls by ball id.
    /// </summary>
    public Dictionary<int, BallData> ball;
    public List<PresentData> presentBox;
    public Dictionary<int, MissionData> mission;
    public Dictionary<int, StageData> stage;
    public EndlessData endlessData;

    public bool[] tutorialDone;
    public bool[] avatarUnlocked;
    public bool[] enemyTutorialDone;
    public bool[] eventFlags;

    /// <summary>
    /// The platform role id while signed in, otherwise the device guid; never null.
    /// </summary>
    public string GuidOrOpenID
    {
        get
        {
            if (PeldaraSDKHelper.hasLogined && PeldaraSDKHelper.UserInfo != null
                && !string.IsNullOrEmpty(PeldaraSDKHelper.UserInfo.gameRoleID))
            {
                return PeldaraSDKHelper.UserInfo.gameRoleID;
            }
            return guid ?? string.Empty;
        }
    }
}
