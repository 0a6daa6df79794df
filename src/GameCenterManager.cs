/*
 * Signs the player in through Unity's Social API and, while TitleScene is loaded, starts game
 * data, title UI and analytics from the result. Achievement progress is kept in PlayerPrefs under
 * two keys per achievement. ReportAchievement always overwrites the local key but writes the
 * remote key only when the new progress is not below it, so the remote value never drops through
 * these methods. Scores go to Social.ReportScore only while a user is signed in, and the show
 * methods open the platform's built-in screens.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManager : MonoBehaviour {

    /// <summary>
    /// Both names refer to the same best-wave leaderboard id.
    /// </summary>
    public const string LEADBOARD_ID_DEFAULT = LEADBOARD_ID_BEST_WAVE;
    public const string LEADBOARD_ID_BEST_WAVE = "LEADBOARD_ID_BEST_WAVE";

    public const string ACHIEVEMENT_ID_WAVE_CLEAR_1 = "cubecat_wave_clear_1";
    public const string ACHIEVEMENT_ID_WAVE_CLEAR_2 = "cubecat_wave_clear_2";
    public const string ACHIEVEMENT_ID_WAVE_CLEAR_3 = "cubecat_wave_clear_3";
    public const string ACHIEVEMENT_ID_WAVE_CLEAR_4 = "cubecat_wave_clear_4";
    public const string ACHIEVEMENT_ID_WAVE_CLEAR_5 = "cubecat_wave_clear_5";
    public const string ACHIEVEMENT_ID_STAFF_WAVE_CLEAR = "cubecat_staff_wave_clear";
    public const string ACHIEVEMENT_ID_KILLER_1 = "cubecat_killer_1";
    public const string ACHIEVEMENT_ID_KILLER_2 = "cubecat_killer_2";
    public const string ACHIEVEMENT_ID_KILLER_3 = "cubecat_killer_3";
    public const string ACHIEVEMENT_ID_KILLER_4 = "cubecat_killer_4";
    public const string ACHIEVEMENT_ID_KILLER_5 = "cubecat_killer_5";
    public const string ACHIEVEMENT_ID_REVIVE_1 = "cubecat_revive_1";
    public const string ACHIEVEMENT_ID_TELEPORT_1 = "cubecat_teleport_1";
    public const string ACHIEVEMENT_ID_UNLOCK_1 = "cubecat_unlock_1";
    public const string ACHIEVEMENT_ID_UNLOCK_2 = "cubecat_unlock_2";
    
    public const string ACHIEVEMENT_ID_PUNK_WAVE_CLEAR_3 = "cubecat_punk_wave_clear_3";
    public const string ACHIEVEMENT_ID_ROBOT_WAVE_CLEAR_3 = "cubecat_robot_wave_clear_3";
    public const string ACHIEVEMENT_ID_DOG_WAVE_CLEAR_3 = "cubecat_dog_wave_clear_3";
    public const string ACHIEVEMENT_ID_BALL_UPGRADE_1 = "cubecat_ball_upgrade_1";
    public const string ACHIEVEMENT_ID_BALL_UPGRADE_2 = "cubecat_ball_upgrade_2";
    public const string ACHIEVEMENT_ID_BALL_UPGRADE_3 = "cubecat_ball_upgrade_3";
    public const string ACHIEVEMENT_ID_BALL_UPGRADE_4 = "cubecat_ball_upgrade_4";
    public const string ACHIEVEMENT_ID_BALL_UPGRADE_5 = "cubecat_ball_upgrade_5";
    
    public const string ACHIEVEMENT_ID_SKILL_USE_0 = "cubecat_skill_use_0";
    public const string ACHIEVEMENT_ID_SKILL_USE_1 = "cubecat_skill_use_1";
    public const string ACHIEVEMENT_ID_SKILL_USE_2 = "cubecat_skill_use_2";
    public const string ACHIEVEMENT_ID_SKILL_USE_3 = "cubecat_skill_use_3";
    public const string ACHIEVEMENT_ID_SKILL_USE_4 = "cubecat_skill_use_4";
    public const string ACHIEVEMENT_ID_SKILL_USE_5 = "cubecat_skill_use_5";
    public const string ACHIEVEMENT_ID_SKILL_USE_6 = "cubecat_skill_use_6";
    public const string ACHIEVEMENT_ID_SKILL_USE_7 = "cubecat_skill_use_7";
    
    public const string ACHIEVEMENT_ID_COIN_GET_1 = "cubecat_coin_get_1";
    public const string ACHIEVEMENT_ID_COIN_GET_2 = "cubecat_coin_get_2";
    public const string ACHIEVEMENT_ID_COIN_GET_3 = "cubecat_coin_get_3";
    public const string ACHIEVEMENT_ID_COIN_GET_4 = "cubecat_coin_get_4";
    
    public const string ACHIEVEMENT_ID_CHICKEN_KILLER_1 = "cubecat_chicken_killer_1";
    public const string ACHIEVEMENT_ID_CHICKEN_KILLER_2 = "cubecat_chicken_killer_2";
    public const string ACHIEVEMENT_ID_COMBO_1 = "cubecat_combo_1";
    public const string ACHIEVEMENT_ID_COMBO_2 = "cubecat_combo_2";
    public const string ACHIEVEMENT_ID_COMBO_3 = "cubecat_combo_3";


    private const string LOCAL_ACHIEVEMENT_KEY_PREFIX = "achieve_local";
    private const string REMOTE_ACHIEVEMENT_KEY_PREFIX = "achieve_remote";
    private const string KEY_SEPARATOR = "_";

    static string[] achieveIdsNeedRecovery = new string[]{
		ACHIEVEMENT_ID_WAVE_CLEAR_1,
		ACHIEVEMENT_ID_WAVE_CLEAR_2,
		ACHIEVEMENT_ID_WAVE_CLEAR_3,
		ACHIEVEMENT_ID_WAVE_CLEAR_4,
		ACHIEVEMENT_ID_WAVE_CLEAR_5,
		ACHIEVEMENT_ID_STAFF_WAVE_CLEAR,
		ACHIEVEMENT_ID_PUNK_WAVE_CLEAR_3,
		ACHIEVEMENT_ID_ROBOT_WAVE_CLEAR_3,
		ACHIEVEMENT_ID_UNLOCK_1,
		ACHIEVEMENT_ID_UNLOCK_2,
	
		
		ACHIEVEMENT_ID_BALL_UPGRADE_5,
	       ACHIEVEMENT_ID_DOG_WAVE_CLEAR_3,
	       ACHIEVEMENT_ID_CHICKEN_KILLER_1,
		ACHIEVEMENT_ID_CHICKEN_KILLER_2,
		
	};

    // Use this for initialization
    void Start() {
        Debug.Log("InitGooglePlayPlugin!!!!!!");
    }


    /// <summary>
    /// Asks the social service for achievements asynchronously, so code after the call cannot rely
    /// on the callback having run. When any achievements come back, it logs each one's remote cache
    /// key and progress, calls ResendAchievements and flushes PlayerPrefs with Save. An empty
    /// result is only logged.
    /// </summary>
    public static void LoadAchievement() {
        Social.LoadAchievements(achievements => {
            Debug.Log(" LoadAchievement LoadAchievements");
            if (achievements.Length > 0){
                Debug.Log("Got " + achievements.Length + " achievement instances" );
                foreach (IAchievement achieve in achievements) {
                    // The key is only logged; the server's percentCompleted is not written into
                    // the remote cache here.
                    string key = GetRemoteAchieveCacheKey(achieve.id);
                    Debug.Log("key " + key + " progress:" + achieve.percentCompleted);
                }
                ResendAchievements();
                PlayerPrefs.Save();
                Debug.Log("LoadAchievement time:" + Time.time);
				

            } else {
                Debug.Log("No achievements returned");
            }
        });
    }


    /// <summary>
    /// Sign-in result handler that acts only while TitleScene is loaded. On success it hides the
    /// processing panel, enables the touch-to-start label with a success tip, calls
    /// U8Controller.OnLoginSuccess first, loads achievements and initialises game data with the
    /// platform user id. On failure it shows the failure tip and calls InitData with an empty id.
    /// </summary>
    void HandleIOSAuthenticated (bool success) {
        Debug.Log ("*** HandleAuthenticated: success = " + success);

        if( success ) {
            string data = "UserName:" + Social.localUser.userName 
                + "\nUser ID:" + Social.localUser.id 
                + " \nIsUnderage: " + Social.localUser.underage;	
            Debug.Log(data);
        }
        


        if( success ) {
            string data = "UserName:" + Social.localUser.userName 
                + "\nUser ID:" + Social.localUser.id 
                + " \nIsUnderage: " + Social.localUser.underage;
            
            // Panel, label and data steps run only in TitleScene; in any other scene the result is
            // just logged.
            if(Application.loadedLevelName =="TitleScene")
            {
                ProcessingPanel.instance.Hide();
                    if (TouchToStartLabelController.instance != null)
                    {
                        TouchToStartLabelController.instance.EnableTouchScreen();
                        TouchToStartLabelController.instance.ShowTipsLoginSuccess(); 
                    }
                Debug.Log(" Authentication Success");
				
				//u8相关处理比较重要，所以提到前面优先处理
				U8Controller.Instance.OnLoginSuccess();
				

				LoadAchievement();
				
				Debug.Log(" LoadAchievement");

                Game.instance.InitData(Social.localUser.id);
                Debug.Log(" Game InitData:" + Social.localUser.id);
          

            }
        } else {
            if(Application.loadedLevelName =="TitleScene")
            {
                ProcessingPanel.instance.Hide();
                    if (TouchToStartLabelController.instance != null)
                    {
                        TouchToStartLabelController.instance.EnableTouchScreen();
                        TouchToStartLabelController.instance.ShowTipsLoginFailed(); 
                    }
                // On failure, data is set up with an empty user ID.
                Game.instance.InitData(string.Empty);
                   
            }
            Debug.Log(" Authentication Failed");
          

        }
    }

    /// <summary>
    /// Starts platform sign-in and handles both outcomes in a callback, acting only while
    /// TitleScene is loaded. Success initialises data with Social.localUser.id; failure uses
    /// PeldaraSDKHelper.UserName and calls U8Controller.OnLoginFailed. In both cases it hides the
    /// processing panel if present, makes the touch-to-start label clickable with a tip, and starts
    /// TalkingData with that account name. It then sends the highest record to PeldaraSDKHelper as
    /// the player level.
    /// </summary>
    public void AuthenticateToGameCenter() {
        Debug.Log("AuthenticateToGameCenter");

        Social.localUser.Authenticate(success => {
            if (success) {
                Debug.Log("AuthenticateToGameCenter success!");
                if (Application.loadedLevelName == "TitleScene")
                {
                    U8Controller.Instance.OnLoginSuccess();
                    Debug.Log("U8Controller OnLoginSuccess");
                    
                    LoadAchievement();
                    Debug.Log(" LoadAchievement");
					
                    Game.instance.InitData(Social.localUser.id);

                    if (ProcessingPanel.instance !=null) {
                        ProcessingPanel.instance.Hide();
                    }
					
                    // The label is found by scene search; when none exists, the label steps are
                    // skipped.
                    TouchToStartLabelController touchToStartLabelController = GameObject.FindObjectOfType<TouchToStartLabelController>();
                    
                    if (touchToStartLabelController != null) {
                        touchToStartLabelController.EnableTouchScreen();
                        touchToStartLabelController.ShowTipsLoginSuccess(); 
                        touchToStartLabelController.CanClick = true;
                    }

                    TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "peldaraAndroid");
                    
                    TDGAAccount account = TDGAAccount.SetAccount(Social.localUser.userName);
                    // The level is read after InitData has run for this account.
                    int playerLevel = Game.instance.GetHighestRecord();
                    PeldaraSDKHelper.SetPlayerLevel(playerLevel);
                    Debug.Log(" Authenticate  end");
                }
            } else {
                Debug.Log("AuthenticateToGameCenter fail!");
                if (Application.loadedLevelName == "TitleScene") {
                    // On failure the helper's user name is used in place of the platform id, both
                    // for InitData and as the analytics account.
                    Game.instance.InitData(PeldaraSDKHelper.UserName);
                    U8Controller.Instance.OnLoginFailed();

                    if (ProcessingPanel.instance !=null) {
                        ProcessingPanel.instance.Hide();
                    }
                    
                    TouchToStartLabelController touchToStartLabelController = GameObject.FindObjectOfType<TouchToStartLabelController>();
                    
                    if (touchToStartLabelController != null) {
                        touchToStartLabelController.EnableTouchScreen();
                        touchToStartLabelController.ShowTipsLoginFailed();
                        touchToStartLabelController.CanClick = true;
                    }

                    TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "peldaraAndroid");
                    TDGAAccount account = TDGAAccount.SetAccount(PeldaraSDKHelper.UserName);
                    int playerLevel = Game.instance.GetHighestRecord();
                    PeldaraSDKHelper.SetPlayerLevel(playerLevel);
                }
                Debug.Log(" Authenticate  end!");
            }
        }); 
    }

    void ShowLoginFailedDialog() {
    }

    /// <summary>
    /// Every request is logged, but the score is sent only while a user is signed in. A signed-out
    /// score is dropped rather than queued, and the send result is not checked.
    /// </summary>
    public static void ReportScore(long score, string leaderboardID) {
        Debug.Log("Report score " + score + " on leaderboard " + leaderboardID);

        if (Social.localUser.authenticated) {
            Social.ReportScore(score, leaderboardID, success => {
            });
        }
    }

    //show the leadboardUI
    //timeScope  Today | Week | AllTime
    public static void ShowLeaderboard(string leadboardID, TimeScope timeScope) {
        Debug.Log("ShowLeaderboard leadboardID:" + leadboardID);
        // The platform's default leaderboard screen opens here; the id and time scope appear only
        // in the log line, so all three overloads show the same screen.
        Social.ShowLeaderboardUI();
    }
    public static void ShowLeaderboard(string leadboardID) {
        Debug.Log("ShowLeaderboard leadboardID:" + leadboardID);
        ShowLeaderboard(leadboardID, TimeScope.AllTime);
    }

    public static void ShowLeaderboard() {
        Debug.Log("ShowLeaderboard default");
        ShowLeaderboard(LEADBOARD_ID_BEST_WAVE, TimeScope.AllTime);
    }

    public static void ShowAchievement() {
		Social.ShowAchievementsUI();
    }




    public static void ResendAchievements() {
    }

    /// <summary>
    /// Returns 0 when the key was never set. A stored string that is not a whole number makes
    /// Convert.ToInt32 throw FormatException; both ReportAchievement overloads store whole numbers.
    /// </summary>
    public static int GetLocalAchievementProgress(string achievementID) {
        string str = PlayerPrefs.GetString(GetLocalAchieveCacheKey(achievementID), "0");
        return System.Convert.ToInt32(str);
    }

    /// <summary>
    /// Reads the remote copy, which holds the highest progress reported so far.
    /// </summary>
    public static int GetRemoteAchievementProgress(string achievementID) {
        string str = PlayerPrefs.GetString(GetRemoteAchieveCacheKey(achievementID), "0");
        return System.Convert.ToInt32(str);
    }

    /// <summary>
    /// Example: with remote "60", progress 40 sets local to "40" and leaves remote at "60";
    /// progress 80 sets both to "80".
    /// </summary>
    public static void ReportAchievement(string achievementID, long progress = 100, int newValue = 0) {
        //同时设置本地的进度和新进度
        PlayerPrefs.SetString(GetLocalAchieveCacheKey(achievementID), progress.ToString());

        long remoteProgress = System.Convert.ToInt64(PlayerPrefs.GetString(GetRemoteAchieveCacheKey(achievementID), "0"));
        // Equal progress passes this check, rewriting the same value and logging it.
        if (progress < remoteProgress)
            return;

        PlayerPrefs.SetString(GetRemoteAchieveCacheKey(achievementID), progress.ToString());

        Debug.Log("report achievementID: " + achievementID + " progress:" + progress);
    }

    /// <summary>
    /// The float overload stores the progress rounded to a whole number, for example "13" for 12.6,
    /// as GetRemoteAchievementProgress and the long overload read it.
    /// </summary>
    public static void ReportAchievement(string achievementID, float progress = 10, int newValue = 0) {
        //同时设置本地的进度和新进度
        string wholeProgress = System.Convert.ToInt64(progress).ToString();
        // Convert.ToInt64 rounds halves to the even number, so 12.5 is stored as "12" and 13.5 as
        // "14".
        PlayerPrefs.SetString(GetLocalAchieveCacheKey(achievementID), wholeProgress);

        long remoteProgress = System.Convert.ToInt64(PlayerPrefs.GetString(GetRemoteAchieveCacheKey(achievementID), "0"));
        // The check uses the unrounded float. With remote 12 and progress 11.8, local becomes "12"
        // but the method returns here because 11.8 < 12.
        if (progress < remoteProgress)
            return;

        PlayerPrefs.SetString(GetRemoteAchieveCacheKey(achievementID), wholeProgress);

        Debug.Log("report achievementID: " + achievementID + " progress:" + progress);
    }

    /// <summary>
    /// Turns a count toward a target into a percent, capped at 100 once the target is reached.
    /// Value 3 of 4 gives 75, 1 of 3 gives 33 (33.33 rounded), and 5 of 4 gives 100. Value 0 with a
    /// target of 0 also gives 100, because 0 &gt;= 0.
    /// </summary>
    private static long GetAchievementProgress(int value, float requireClearValue) {
        long result = value >= requireClearValue ? 100 : System.Convert.ToInt64((value / requireClearValue) * 100);
        return result;
    }

    /// <summary>
    /// Formats "&lt;percent&gt;_&lt;0 or 1&gt;"; 50 percent and not completed gives "50_0".
    /// </summary>
    private static string ConvertAchivementToString(IAchievement achieve) {
        int iSuccess = achieve.completed ? 1 : 0;
        return achieve.percentCompleted + KEY_SEPARATOR + iSuccess;
    }

#region 远端发送的成就进度的key
    /// <summary>
    /// The remote key is "achieve_remote_&lt;id&gt;" with no further transform, unlike the local
    /// key.
    /// </summary>
    private static string GetRemoteAchieveCacheKey(string achieveID) {
        return REMOTE_ACHIEVEMENT_KEY_PREFIX + KEY_SEPARATOR + achieveID;
    }
#endregion

#region 本地发送的成就进度的key
    /// <summary>
    /// Builds "achieve_local_&lt;id&gt;" and returns whatever Commonfunction.GetPrefKey makes of
    /// it, so reads and writes must both go through this method.
    /// </summary>
    public static string GetLocalAchieveCacheKey(string achieveID) {
        string ret = LOCAL_ACHIEVEMENT_KEY_PREFIX + KEY_SEPARATOR + achieveID;
        return Commonfunction.GetPrefKey(ret);
    }
#endregion
}
