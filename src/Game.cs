/*
 * A persistent singleton MonoBehaviour holds the player's profile, the saved state of an endless
 * run, and the helpers that read and change store balances kept by Soomla's StoreInventory.
 * InitData (called on sign-in and through SwitchData) loads the per-user binary save files,
 * initialises the store under the user id, grants a starter rocket ball when neither rocket nor
 * fighter ball is owned, and subscribes to balance-change events that write event logs. Every file
 * name passes through GenFileName or GenLogFileName, so each user id gets its own set of files.
 * Stamina, levels and unlock checks read playerData, and most mutators call saveLocalUserData
 * afterwards to write it back to disk.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using Soomla.Store;
using System.Linq;

public class Game : MonoBehaviour {
	public const int TARGET_FPS = 60;
	/// <summary>
	/// Assigned by the first Awake only; any later copy of this object destroys itself, so every
	/// caller reaches the same data through Game.instance.
	/// </summary>
	private static Game _instance;
	
	public static Game instance {
		get {
			return _instance;
		}
	}
    /// <summary>
    /// PlayerPrefs keys for the two purchase flags; these are fixed names, not passed through
    /// GenFileName, so the flags are shared by every user id on the device.
    /// </summary>
    public static string BuyRemoveAdKey = "buy_remove_ad";
    public static string BuyUnlockAllBallKey = "buy_unlock_all_ball";

	public MainGameCtrl mainCtrl;
	public static BaseCtrl CurrentCtrl;

	/// <summary>
	/// Each row index is a ball id: it is the key in playerData.ball and the index into
	/// ShopScript.ballItemIds, and GetBallLevelState and BuyToUnlockAllBall loop over the row
	/// count. Column 1 is the name form used elsewhere as a cat-ball key.
	/// </summary>
	public readonly string[,] masterBallData = {
		{	"Ball",			"ninja_cat"},
		{	"BombBall",		"bomb_cat"},
		{	"SlowBall",		"snow_cat"},
		{	"DrillBall",	"drill_cat"},
		{	"RocketBall",	"rocket_cat"},
		{	"FairyBall",	"fairy_cat"},
		{	"MagnetBall",	"magnet_cat"},
		{	"FighterBall",	"fighter_cat"},
	};
    public readonly string[] masterCat = {
        "WhiteCat", "PunkCat", "RobotCat", "DogCat"
    };

    /// <summary>
    /// Looked up through IsCatHide; it holds both cat names from masterCat and other key strings,
    /// so any of these keys reports as hidden.
    /// </summary>
    public readonly string[] masterHideCat = {
        "PunkCat", "DogCat", "RobotCat",
        "avatar_name_punk", "avatar_name_dog", "avatar_name_robot"
    };
    /// <summary>
    /// Built lazily on the first IsCatHide call and never rebuilt, so later changes to
    /// masterHideCat would not be seen.
    /// </summary>
    private HashSet<string> _hideCatSet;

	public PlayerData playerData;
	public StagePlayData stagePlayData;
	public StageSaveData stageSaveData;
	public PlayerSaveData playerSaveData;
	public OnePlaySaveData onePlaySaveData;
	public PowerupCtrl powerupCtrl;
	public PresentManager presentManager;

    /// <summary>
    /// Per-run flags and results shared with other controllers; endlessResult is compared against
    /// Config.avatarUnlockLevel in CheckUnlockAvatar.
    /// </summary>
    public bool[] activeGameItem = new bool[8];
    public int endlessResult = 0;
    public int[] endlessInGameAbilityLevel = new int[6];
    public int[] jumpLevel = { 1, 1, 1, 1, 1 };
    public bool isRetired = false;
    public bool isWin = false;
    public bool isTimeout = false;
    public bool isFirstTime = false;
	public bool isHighScore = false;
    public string shareEnemyName1 = "enemyLittleUFO";
    public string shareEnemyName2 = "enemyBossUFO";
    public int ActiveStageId { get; set; }
    public int ActiveStageType { get; set; }
    public bool showExtraTutorial1 = false;

    public QCloudLogUploader logUploader;
    public bool inPlayingAd = false;

    public bool IsCatHide(string key)
    {
        // The set is filled on first use, so the array is copied only once and each later lookup
        // is a hash lookup.
        if (_hideCatSet == null)
        {
            _hideCatSet = new HashSet<string>();
            for (int i = 0; i < masterHideCat.GetLength(0); i++)
            {
                _hideCatSet.Add(masterHideCat[i]);
            }
        }
        return _hideCatSet.Contains(key);
    }

    public int CatNotHideCount()
    {
        // With the current arrays, three of the four masterCat names are in the hide set, so this
        // returns 1.
        int count = 0;
        foreach (var cat in masterCat)
        {
            if (!IsCatHide(cat))
            {
                count ++;
            }
        }
        return count;
    }

	private void Awake() {
		// A second Game arriving with a newly loaded scene destroys its own GameObject and returns
		// before touching any shared state.
		if (_instance != null) {
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		// Keeps this object alive across scene loads, so playerData and the store subscriptions
		// survive scene changes.
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
		_instance = this;
        // isFirstTime is cleared here and only set to true later, by LoadLocalUserData when no
        // user file exists, so at this point the delayed branch below is not taken.
        isFirstTime = false;
		isHighScore = false;
        // ActiveStageId starts at 65535; IsAboveTargetStageLimit, IsStaffActiveStage and
        // IsTianTiChallenge compare against whatever value it holds.
        ActiveStageId = 65535;
		Application.targetFrameRate = TARGET_FPS;
        powerupCtrl = new PowerupCtrl();
        stagePlayData = new StagePlayData();
        presentManager = new PresentManager();
        logUploader = new QCloudLogUploader();

        if (instance.isFirstTime)
        {
            StartCoroutine(DelayPeldaraSDKHelperInit());
        }
        else
        {
            PeldaraSDKHelper.Init();
        }

        Replayer.Init();
	}

    public bool HasBuyRemoveAd = false;
    public bool HasBuyUnlockAllBall = false;

	// Use this for initialization
	void Start() {
        // Initialises the store without a user id if nothing has done so yet; InitData later calls
        // Initialize again with the signed-in userID.
        if (!SoomlaStore.Initialized)
        {
            SoomlaStore.Initialize(new ShopItemAssets());
        }
	}

    IEnumerator DelayPeldaraSDKHelperInit()
    {
        // Waits half a second of scaled game time before starting the SDK helper.
        yield return new WaitForSeconds(0.5f);
        PeldaraSDKHelper.Init();
    }

	public void InitData(string id = "") {
        // userID must be set first: every Load call below builds its path through GenFileName, so
        // an empty id reads the unsuffixed files and a real id reads that user's files.
        this.userID = id;
        this.isFirstTime = false;

        // Order matters: the temporary run files load before the profile, and LoadLocalUserData
        // may create a fresh profile and set isFirstTime back to true.
        LoadStageSaveData();
        LoadPlayerSaveData();
        LoadLocalUserData();
        Debug.Log("userID:" + userID);
        
        SoomlaStore.Initialize(new ShopItemAssets(), userID);

        // Starter grant: an account that owns neither the rocket nor the fighter ball receives one
        // rocket ball, enough rocket fragments for one step past the second cost entry, and
        // fighter fragments equal to the first fighter cost entry.
        if (StoreInventory.GetItemBalance("rocket_ball") < 1
            && StoreInventory.GetItemBalance("fighter_ball") < 1)
        {

            StoreInventory.GiveItem("rocket_ball", 1);
			StoreInventory.GiveItem("rocket_fragment", Config.Instance._catballCosts["rocket_cat"][1].fragment + 1);
			StoreInventory.GiveItem("fighter_fragment", Config.Instance._catballCosts["fighter_cat"][0].fragment);
        }

        // InitData runs again on each sign-in and SwitchData: subscribe once.
        StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;
        StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;

        //如果有战机
        if (StoreInventory.GetItemBalance("rocket_ball") < 1 && StoreInventory.GetItemBalance("fighter_ball") >= 1)
        {
            Config.BALL_UNLOCK_CON[(int)Common.CommonBallId.FighterBall] = 0;
            Config.BALL_UNLOCK_CON[(int)Common.CommonBallId.RocketBall] = 6;
        }
        AudioManager.Instance.UpdateMusicSettings();

        // Reports "0" as the user type unless the SDK reports a login and has user info.
        string userType = PeldaraSDKHelper.hasLogined && PeldaraSDKHelper.UserInfo != null ? PeldaraSDKHelper.UserInfo.userType.ToString() : "0";
		new EventLogData().SaveEventData(EventLogData.EventType.Login, userType);

        PeldaraSDKHelper.InitTD();
        LocalizationManager.ReloadLanguageResource();

        // The purchase flags are read from PlayerPrefs last, after the profile load, so they
        // reflect device-wide purchases whatever userID is active.
        HasBuyRemoveAd = PlayerPrefs.GetInt(BuyRemoveAdKey, 0) > 0 ? true : false;
        HasBuyUnlockAllBall = PlayerPrefs.GetInt(BuyUnlockAllBallKey, 0) > 0 ? true : false;
	}

    public void BuyToUnlockAllBall()
    {
        // Grants only missing balls: for each ball id not yet in playerData.ball, the store item
        // from ShopScript.ballItemIds is given, a fresh BallData(0, 0) is added, and the
        // unlock-count achievement is raised to the new ball count.
        for (var bi = 0; bi < Game.instance.masterBallData.GetLength(0); bi++)
        {
            if (!playerData.ball.ContainsKey(bi))
            {
                string ballItemId = ShopScript.ballItemIds[bi];
                StoreInventory.GiveItem(ballItemId, 1);
                string ballName = instance.masterBallData[bi, 1];
                playerData.ball.Add(bi, new BallData(0, 0));
                AchievementManager.Instance.SetAchiveMaxCnt("unlock_cnt", Game.instance.playerData.ball.Count, false);
                print("UnlockBall=====" + ballItemId);
            }
        }

        new EventLogData().SaveEventData(EventLogData.EventType.BuyUnlockBall, string.Empty);
        //新手教程跳过
        instance.playerData.tutorialDone[13] = true;
        instance.playerData.tutorialDone[17] = true;
        HasBuyUnlockAllBall = true;
        // The flag goes to PlayerPrefs and the profile goes to the user file; both writes are
        // needed, because InitData reads HasBuyUnlockAllBall back from PlayerPrefs, not from
        // playerData.
        PlayerPrefs.SetInt(BuyUnlockAllBallKey, 1);
        saveLocalUserData();
        if (CoinShop.instance != null)
        {
            CoinShop.instance.Refresh();
        }
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], "所有猫球已解锁");
    }

    public void ButToRemoveAd()
    {
        // Removing ads only sets the flag and its PlayerPrefs key; the header UI is refreshed if
        // one exists so the change shows without a scene reload.
        HasBuyRemoveAd = true;
        PlayerPrefs.SetInt(BuyRemoveAdKey, 1);
        if (HeaderUIManager.instance != null)
        {
            HeaderUIManager.instance.RefreshAll();
        }
        new EventLogData().SaveEventData(EventLogData.EventType.BuyRemoveAd, string.Empty);
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], "广告已去除");
    }

	public string GenFileName(string dataName) {
        // With an empty userID the bare name is used, so data saved before sign-in lives in
        // separate files from each user's data. For example, "user_data.gd" becomes
        // "user_data.gd.abc" for user id "abc".
        if (string.IsNullOrEmpty(userID))
        {
            return dataName;
        }
        else
        {
            return dataName + "." + userID;
        }
	}

	public string GenLogFileName(string dataName) {
        // Unlike GenFileName, this puts the file in a per-user subdirectory, creating it if
        // needed, so the caller can append to the returned path straight away.
        if (string.IsNullOrEmpty(userID))
        {
            return dataName;
        }
        else
        {
            if (!Directory.Exists(Application.persistentDataPath + "/" + userID))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + userID);
            }
            return userID + "/" + dataName;
        }
	}

	public void SwitchData(string id = "") {
		// Switching accounts reruns the full InitData, which reloads every per-user file; the
		// events are unsubscribed and resubscribed there, so handlers do not pile up.
		InitData(id);
	}

    public void OnCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        // The coin, stamina, revive and time-revive ids each write their own event type carrying
        // "balance,amountAdded"; any other currency id only reaches the got/use log below.
        if (virtualCurrency.ItemId.CompareTo("currency_coin") == 0)
        {
            if(HomeManager.Instance)
                HomeManager.Instance.UpdateCatBallIndicators();
            new EventLogData().SaveEventData(EventLogData.EventType.CoinChanged, balance + "," + amountAdded.ToString());
        }
		else if (virtualCurrency.ItemId.CompareTo("good_stamina") == 0)
		{
			new EventLogData().SaveEventData(EventLogData.EventType.StaminaChanged, balance + "," + amountAdded.ToString());
		}
		else if (virtualCurrency.ItemId.Equals("good_revive"))
		{
			new EventLogData().SaveEventData(EventLogData.EventType.ReviveChanged, balance + "," + amountAdded.ToString());
		}
		else if (virtualCurrency.ItemId.Equals("good_time_revive"))
		{
			new EventLogData().SaveEventData(EventLogData.EventType.TimeReviveChanged, balance + "," + amountAdded.ToString());
		}

		// The got/use log always receives a positive amount: a negative change is negated and
		// recorded as use, and a change of zero records nothing.
		if(amountAdded > 0) {
			EventLog.ItemGot(virtualCurrency.ItemId, amountAdded);
		} else if(amountAdded < 0) {
			EventLog.ItemUse(virtualCurrency.ItemId, -amountAdded);
		}
    }

    public void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
        // Fragment changes refresh the home indicators and log the fragment slot: the index is the
        // first entry of ShopScript.ballFragmentIds that contains this item id as a substring.
        if (ShopScript.ballFragmentIds.Contains(good.ItemId))
        {
            if (HomeManager.Instance)
                HomeManager.Instance.UpdateCatBallIndicators();
            int index = System.Array.FindIndex(ShopScript.ballFragmentIds, row => row.Contains(good.ItemId));
            new EventLogData().SaveEventData(EventLogData.EventType.FragmentChanged, index + "," + balance + "," + amountAdded);
        }

		if(amountAdded > 0) {
			EventLog.ItemGot(good.ItemId, amountAdded);
		} else if(amountAdded < 0) {
			EventLog.ItemUse(good.ItemId, -amountAdded);
		}
    }
	
	void OnApplicationPause(bool isPaused) {
		// Pausing ends the SDK session; resuming starts it again and reruns InitTD.
		if(isPaused) {
			PeldaraSDKHelper.OnEnd();


		} else {
			PeldaraSDKHelper.OnStart();
            PeldaraSDKHelper.InitTD();
		}
	}

    void OnApplicationQuit()
    {

        PeldaraSDKHelper.OnEnd();
    }

	void OnDestroy() {
		
	}

	// Unique Suffix for each user account.
	private string userID = string.Empty;

	// Write & Read for Local User data
	void InitPlayData() {
		// Builds a brand-new profile. It is called only from LoadLocalUserData when no user file
		// exists, and the result is serialised straight after.
		playerData = new PlayerData();
		playerData.name = "unnamed";
		playerData.guid = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);
		playerData.settingLanguage = LocalizationManager.GetDefaultLanguage();
		playerData.staffFinished = false;
		playerData.exp = 0;
		playerData.playCount = 0;
		playerData.freeCoinAdsGotTimestamp = 0;
		// The start time is set 21600 seconds in the past and staminaMax is 21600, so
		// getUserStamina returns the full maximum right away.
		playerData.staminaStartTime = Common.GetCurrentTime() - 21600;
		playerData.staminaMax = 21600;

        // The start time is set 9000 seconds back while the max is 1800, so
        // isRealStaminaSecondsEnough is true on a fresh profile.
        playerData.realStaminaStartTime = Common.GetCurrentTime() - 9000;
        playerData.realStaminaSecondsMax = 1800;

		playerData.stageCleared = new int[8];
		playerData.stageUnlocked = new int[8];

		playerData.firstBallId = 4;
		playerData.secondBallId = -1;
		playerData.catId = 0;

		Dictionary<int, int> item = new Dictionary<int, int>();
		// Item counters are keyed 1 to 8 and start at 0; GiveFreeCoin adds to key 1 and
		// GiveFreeRealStamina adds to key 6, so these keys must exist before those calls.
		for(var i = 1; i <= 8; i++) {
			item[i] = 0;
		}
		playerData.item = item;

        Dictionary<int, BallData> unlockedBall = new Dictionary<int, BallData>();
        // Ball id 4 is the only ball owned at start and matches firstBallId; getCurrentBall
        // indexes playerData.ball with firstBallId, so that entry must be present.
        unlockedBall.Add(4, new BallData(0, 0)); //解锁初始猫球

        playerData.ball = unlockedBall;

        List<PresentData> presentList = new List<PresentData>();
        presentList.Add(new PresentData((int)Common.PresentType.Coin, 1000, "welcome to earth!", Common.GetCurrentTime()));
        presentList.Add(new PresentData((int)Common.PresentType.Ruby, 100, "welcome to earth!", Common.GetCurrentTime()));

        playerData.presentBox = presentList;
        playerData.mission = new Dictionary<int, MissionData>();
        playerData.stage = new Dictionary<int, StageData>();
        playerData.stage.Add(0, new StageData(0, 0, string.Empty));

        EndlessData endlessData = new EndlessData();
        endlessData.bestWave = 0;
        endlessData.bestWaveTime = 0;
        endlessData.shopItem = new int[5];
        endlessData.unlocked = new bool[]{ true, true, true, true, true, true, true, true };

        playerData.endlessData = endlessData;
        playerData.tutorialDone = new bool[30];
        // Only the first avatar starts unlocked; CheckUnlockAvatar begins its loop at index 1 for
        // this reason.
        playerData.avatarUnlocked = new bool[]{ true, false, false, false, false, false }; 
        playerData.enemyTutorialDone = new bool[20];
        playerData.eventFlags = new bool[10];

        // Mission generation, the event log and the upload attempt all run while the new profile
        // is built, before LoadLocalUserData writes it to disk.
        DailyMissionManager.Instance.TryGenerateNewMission();
        Debug.Log("TryGenerateNewMission");

        string userType = PeldaraSDKHelper.hasLogined && PeldaraSDKHelper.UserInfo != null ? PeldaraSDKHelper.UserInfo.userType.ToString() : "0";
        Debug.Log("userType:" + userType);

		new EventLogData().SaveEventData(EventLogData.EventType.InitPlayData, userType);
        Debug.Log("SaveEventData");
        logUploader.TryToUploadEventLog();
        Debug.Log("TryToUploadEventLog");
	}
	
	public void LoadLocalUserData() {
		string path = Application.persistentDataPath + "/" + GenFileName("user_data.gd");
		// An existing file is read with BinaryFormatter; otherwise isFirstTime is set and the
		// default profile from InitPlayData is written, so after this call playerData is never
		// left unset.
		if(File.Exists(path)) {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream stream = File.Open(path, FileMode.Open);
			playerData = (PlayerData)bf.Deserialize(stream);
			stream.Close();
		} else {
            isFirstTime = true;
			BinaryFormatter bf = new BinaryFormatter();
			FileStream stream = File.Create(path);
			InitPlayData();
			bf.Serialize(stream, playerData);
			stream.Close();
		}
	}
	
	public void saveLocalUserData() {
		// File.Create truncates any earlier file, so every save rewrites the whole profile.
		string path = Application.persistentDataPath + "/" + GenFileName("user_data.gd");
		BinaryFormatter bf = new BinaryFormatter();
		FileStream stream = File.Create(path);
		bf.Serialize(stream, playerData);
		stream.Close();
	}

    public void SaveEndlessStageData(WaveDTO wave, int waveCnt) {
        string path = Application.persistentDataPath + "/" + GenFileName("stage_temp_data.gd");
        stageSaveData = new StageSaveData();
        stageSaveData.waveCnt = waveCnt;
        stageSaveData.waveContent = wave;
        stageSaveData.firstBall = playerData.firstBallId;
        stageSaveData.secondBall = playerData.secondBallId;
        stageSaveData.abilityLevel = endlessInGameAbilityLevel;

        stageSaveData.SP = PlayerCtrl.Instance.sp;
        // The existing comment covers the fever cap of 59. The three nextRandom values are each in
        // 0 to 5, because Random.Range with ints leaves out the upper bound.
        stageSaveData.Fever = Mathf.Min(FeverIndicator.Instance.getFeverCount(), 59f);      //开始战斗时可以得到满额，所以最高不能超过 59；
        stageSaveData.coin = instance.stagePlayData.StageCoin;
        stageSaveData.nextRandom = new int[3];
        stageSaveData.nextRandom[0] = UnityEngine.Random.Range(0, 6);
        stageSaveData.nextRandom[1] = UnityEngine.Random.Range(0, 6);
        stageSaveData.nextRandom[2] = UnityEngine.Random.Range(0, 6);
        stageSaveData.nextBall = StageManager.Instance.ReselectBall();
        stageSaveData.catId = instance.playerData.catId;
        BinaryFormatter bf = new BinaryFormatter();
        FileStream stream = File.Create(path);
        bf.Serialize(stream, stageSaveData);
        stream.Close();
    }

    public void LoadStageSaveData()
    {
        // A missing file leaves stageSaveData null; SaveOnePlayDataToLog checks for null and
        // writes nothing in that case.
        string path = Application.persistentDataPath + "/" + GenFileName("stage_temp_data.gd");
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream stream = File.Open(path, FileMode.Open);
            stageSaveData = (StageSaveData)bf.Deserialize(stream);
            stream.Close();
        }
        else
        {
            stageSaveData = null;
        }
    }
	
    public void SaveEndlessPlayerData(int hp) {
        string path = Application.persistentDataPath + "/" + GenFileName("player_temp_data.gd");

        // The HP can never rise over a previously saved value. The first save in a session uses
        // int.MaxValue as the cap. Example: a saved HP of 80 and a new hp of 100 store 80.
        int maxHP = int.MaxValue;
        if(playerSaveData != null) {
            maxHP = playerSaveData.HP;
        }

        playerSaveData = new PlayerSaveData();
        playerSaveData.HP = Mathf.Min(maxHP, hp);
        playerSaveData.continueLeft = StageManager.Instance.continueTimeLeft;
        playerSaveData.addTimeLeft = StageManager.Instance.addTimeLeft;
        BinaryFormatter bf = new BinaryFormatter();
        FileStream stream = File.Create(path);
        bf.Serialize(stream, playerSaveData);
        stream.Close();
    }
    public void RemoveTempData() {
        // Clears both the in-memory copies and the files, so a later LoadStageSaveData or
        // LoadPlayerSaveData finds nothing to resume.
        stageSaveData = null;
        playerSaveData = null;
        string path = Application.persistentDataPath + "/" + GenFileName("stage_temp_data.gd");
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        path = Application.persistentDataPath + "/" + GenFileName("player_temp_data.gd");
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
	public void LoadPlayerSaveData() {
		// Mirrors LoadStageSaveData; a missing file leaves playerSaveData null, which
		// SaveEndlessPlayerData then treats as no HP cap.
		string path = Application.persistentDataPath + "/" + GenFileName("player_temp_data.gd");
		if(File.Exists(path)) {
			BinaryFormatter bf = new BinaryFormatter();
			FileStream stream = File.Open(path, FileMode.Open);
			playerSaveData = (PlayerSaveData)bf.Deserialize(stream);
			stream.Close();
		} else {
			playerSaveData = null;
		}
	}

    public void LoadOnePlayData()
    {
        // A missing file leaves onePlaySaveData null, which makes SaveOnePlayDataToLog skip
        // writing.
        string path = Application.persistentDataPath + "/" + GenFileName("one_play_data.gd");
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream stream = File.Open(path, FileMode.Open);
            onePlaySaveData = (OnePlaySaveData)bf.Deserialize(stream);
            stream.Close();
        }
        else
        {
            onePlaySaveData = null;
        }
    }

	public void WriteUserLogData(bool isWin) {
        string path = Application.persistentDataPath + "/" + GenFileName("user_log.gd");
        
		// Existence is checked before the StreamWriter opens the file in append mode, because
		// opening creates the file; the header row is written only when the file is new.
		bool isExisted = File.Exists(path);
		StreamWriter sw = new StreamWriter(path, true);
		if(!isExisted) {
			sw.WriteLine("dateTime\tstageId\tisWin\tfirstBall\tfirstBallLv\tfirstBallSlv\tsecondBall\tsecondBallLv\tsecondBallSlv\tusedItem\t\t\t\t\t\t\t\tscore\ttimeBonus\tturnBonus\tcoin\tsoul\texp\ttime\tturn\tskillCount\tfeverCount\tmaxCombo\thitEnemyCount\thitBulletCount");
		}
		sw.WriteLine(stagePlayData.getResultText(isWin));
		sw.Close();
	}

	public void WriteLogData(string filename, string line) {
        // Appends one line to the file in the user's log subdirectory, or to the bare file name
        // when no user id is set.
        string path = Application.persistentDataPath + "/" + GenLogFileName(filename);
		StreamWriter sw = new StreamWriter(path, true);
		sw.WriteLine(line);
		sw.Close();
	}

	public int getUserStamina() {
		// Stamina counts in seconds elapsed since staminaStartTime, capped at staminaMax.
		int userStamina =  (Common.GetCurrentTime() - playerData.staminaStartTime) / 1;
		return userStamina > playerData.staminaMax ? playerData.staminaMax : userStamina;
	}

	public bool spendUserStamina(int cost) {
		int userStamina = getUserStamina();
		if (userStamina < cost) {
			return false;
		}
		int left = userStamina - cost;
		// Stores spending by moving the start time forward, so the elapsed time now equals what is
		// left. Example: 500 available and a cost of 200 set the start to now minus 300.
		playerData.staminaStartTime = Common.GetCurrentTime() - left * 1;
		return true;
	}


    public int getRealStaminaSeconds()
    {
        // Has no cap, unlike getUserStamina; callers compare the result against
        // realStaminaSecondsMax themselves.
        int seconds = (Common.GetCurrentTime() - playerData.realStaminaStartTime) / 1;
        return seconds;
    }

    public bool trySpendRealStaminaSeconds()
    {
        // With no argument, the cost is one full realStaminaSecondsMax period.
        return trySpendRealStaminaSeconds(playerData.realStaminaSecondsMax);
    }

    public bool trySpendRealStaminaSeconds(int cost)
    {
        int seconds = getRealStaminaSeconds();
        if (seconds < cost)
        {
            return false;
        }

        int left = seconds - cost;
        // Moves the start time in the same way as spendUserStamina, so any seconds beyond the cost
        // carry over to the next period.
        playerData.realStaminaStartTime = Common.GetCurrentTime() - left * 1;
        return true;
    }

    /// <summary>
    /// 恰好补满时, 恢复到最大
    /// </summary>
    public void resetRealStaminaSeconds()
    {
        // Only moves the start time forward, to now, so the regen timer restarts from 0 elapsed
        // seconds; a start time already at or after now is left alone.
        if (playerData.realStaminaStartTime < Common.GetCurrentTime())
        {
            playerData.realStaminaStartTime = Common.GetCurrentTime();
            saveLocalUserData();
        }
    }

    public bool isRealStaminaSecondsEnough()
    {
        // The comparison is strict: elapsed seconds exactly equal to the max do not yet count as
        // enough.
        return getRealStaminaSeconds() > playerData.realStaminaSecondsMax;
    }

	public int getRealStamina()
	{
		int stamina = StoreInventory.GetItemBalance("good_stamina");
		return stamina;
	}

    public bool isFreeRealStaminaFull()
    {
        int stamina = StoreInventory.GetItemBalance("good_stamina");
        // The free stamina ceiling is 5 store units; GiveFreeRealStamina uses the same limit.
        return stamina >= 5;
    }
	
	public bool GiveFreeRealStamina(int amount)
	{
		int stamina = getRealStamina();
        // The grant is cut down so the balance ends at 5. Example: a balance of 3 and a grant of 4
        // give 2.
        if (stamina + amount > 5)
        {
            amount = 5 - stamina;
        }
		StoreInventory.GiveItem("good_stamina", amount);
		playerData.item[6] += amount;
		saveLocalUserData();
		return true;
	}
	
	public bool spendRealStamina(int amount) {
		int stamina = getRealStamina();
        // Fullness is read before the item is taken so the code can tell when this spend moves the
        // balance from full to below 5; only then is the regen timer restarted.
        bool isFreeFullFirst = isFreeRealStaminaFull();
		if (stamina < amount) {
			return false;
		}
		
		StoreInventory.TakeItem("good_stamina", amount);
        //toggle starttime when stamina get to give away
        if (isFreeFullFirst && !isFreeRealStaminaFull())
        {
            resetRealStaminaSeconds();
        }
		return true;
	}
	
	public int getUserRevive() {
		int revive =  StoreInventory.GetItemBalance("good_revive");
		return revive;
	}

	public int getUserTimeReviveCount() {
		int revive =  StoreInventory.GetItemBalance("good_time_revive");
		return revive;
	}
	
	public bool spendUserRevive(int amount) {
		// Each spend helper checks the store balance first and returns false without taking
		// anything if it falls short.
		int revive = getUserRevive();
		if (revive < amount) {
			return false;
		}
		
		StoreInventory.TakeItem("good_revive", amount);
		return true;
	}

	public bool spendUserTimeRevive(int amount) {
		int revive = getUserTimeReviveCount();
		if (revive < amount) {
			return false;
		}
		
		StoreInventory.TakeItem("good_time_revive", amount);
		return true;
	}
	
	public int getUserCoin() {
		int coin =  StoreInventory.GetItemBalance("currency_coin");
		return coin;
	}
	
	public int getUserRuby() {
		int ruby = StoreInventory.GetItemBalance("currency_ruby");
		return ruby;
	}
	
	public bool GiveFreeCoin(int amount) {
		int coin = getUserCoin();
        // Coins are capped at 99999999. The achievement, the store grant and the item[1] counter
        // all receive the capped amount.
        if (coin + amount > 99999999)
        {
            amount = 99999999 - coin;
        }
		AchievementManager.Instance.AddAchiveCnt("coin_all", amount, true);
		StoreInventory.GiveItem("currency_coin", amount);
		playerData.item[1] += amount;
		saveLocalUserData();
		return true;
	}
	
	public bool spendCoin(int amount) {
		int coin = getUserCoin();
		if (coin < amount) {
			return false;
		}
		
		StoreInventory.TakeItem("currency_coin", amount);
		return true;
	}

	
	public bool spendRuby(int amount) {
		int crystal = getUserRuby();
		if (crystal < amount) {
			return false;
		}
		
		StoreInventory.TakeItem("currency_ruby", amount);
		return true;
	}
	
	public int getMaxStamina() {
		return playerData.staminaMax;
	}

    public int getMaxRealStaminaSeconds()
    {
        return playerData.realStaminaSecondsMax;
    }
	
	// Helper Methods for Model level & exp calculation
	public int getUserLv(int exp) {
		// Scans from the highest threshold down and returns the 1-based index of the first
		// threshold the exp reaches. Example: thresholds {0, 100, 250} and exp 120 give level 2.
		// Exp below every threshold gives level 1.
		int[] lvArray = Config.PLAYER_LEVEL_EXP;
		int len = lvArray.Length;
		for (int i = len - 1; i >= 0; i--) {
			if (exp >= lvArray[i]) {
				return i + 1;
			}
		}

		return 1;
	}

    // The balls the player has found: those whose unlock wave the highest unlocked wave has passed.
    public List<int> getFoundBallIDList()
    {
        List<int> found = new List<int>();
        for (int bi = 0; bi < Config.BALL_UNLOCK_CON.Length; bi++)
        {
            if (GetHighestUnlocked() > Config.BALL_UNLOCK_CON[bi])
            {
                found.Add(bi);
            }
        }
        return found;
    }

    public BallData getCurrentBall()
    {
        // Throws if firstBallId is not a key in playerData.ball; InitPlayData sets both to ball 4
        // for this reason.
        return playerData.ball[playerData.firstBallId];
    }

    public int GetBallStarSum()
    {
        int sum = 0;
        // Adds up the exp of every owned ball whose id is a masterBallData row.
        for (var bi = 0; bi < Game.instance.masterBallData.GetLength(0); bi++)
        {
            if (Game.instance.playerData.ball.ContainsKey(bi))
            {
                sum += Game.instance.playerData.ball[bi].exp;
            }
        }
        return sum;
    }
	
	public int getBallLv(int ballId, int exp) {
        // A ball the player does not own always reports level 1, whatever exp is passed.
        if (playerData.ball.ContainsKey(ballId))
        {
            int[] lvArray = Config.BALL_LEVEL_EXP;
            int len = lvArray.Length;
            for (int i = len - 1; i >= 0; i--)
            {
                if (exp >= lvArray[i])
                {
                    return i + 1;
                }
            }
        }
		return 1;
	}
	public int getBallAtkByLv(int ballId, int lv) {
        if (playerData.ball.ContainsKey(ballId))
        {
            // lv is 1-based and the table column is 0-based; unowned balls report 0 attack.
            return Config.BALL_LV_ATK[ballId, lv - 1];
        }
        return 0;
	}

    public int GetBallMaxAtk(int ballId)
    {
        // Takes the attack at the last level column and does not check whether the ball is owned.
        int lenLevel = Config.BALL_LEVEL_EXP.Length;
        return Config.BALL_LV_ATK[ballId, lenLevel - 1];
    }
	public int getBallSkillLv(int ballId, int exp) {
        if (instance.playerData.ball.ContainsKey(ballId))
        {
            int[] lvArray = Config.BALL_SKILL_LEVEL_EXP;
            int len = lvArray.Length;
            for (int i = len - 1; i >= 0; i--)
            {
                if (exp >= lvArray[i])
                {
                    return i + 1;
                }
            }
        }
		return 1;
	}

    public int getUserLvPercentage(int exp)
    {
        int[] lvArray = Config.PLAYER_LEVEL_EXP;
        int lv = getUserLv(exp);
        // Percent progress toward the next threshold; at the top level it returns 0. Example:
        // thresholds {0, 100, 250} and exp 175 give level 2, with 75 of 150 exp, so 50.
        int expPart = exp - lvArray[lv - 1];
        if (lvArray.Length <= lv)
        {
            return 0;
        }
        int expTotal = lvArray[lv] - lvArray[lv - 1];
        return 100 * expPart / expTotal;                // 0 ~ 100
    }

    public int getBallLvPercentage(int ballId, int exp)
    {

        if (!instance.playerData.ball.ContainsKey(ballId))
        {
            return 0;
        }
        int[] lvArray = Config.BALL_LEVEL_EXP;
        int lv = getBallLv(ballId, exp);
        // Same calculation as getUserLvPercentage over the ball table; unowned balls return 0
        // before any table read.
        int expPart = exp - lvArray[lv - 1];
        if (lvArray.Length <= lv)
        {
            return 0;
        }
        int expTotal = lvArray[lv] - lvArray[lv - 1];
        return 100 * expPart / expTotal;
    }

    public int getBallSkillLvPercentage(int ballId, int exp)
    {

        if (!instance.playerData.ball.ContainsKey(ballId))
        {
            return 0;
        }
        int[] lvArray = Config.BALL_SKILL_LEVEL_EXP;
        int lv = getBallSkillLv(ballId, exp);
        int expPart = exp - lvArray[lv - 1];
        if (lvArray.Length <= lv)
        {
            return 0;
        }
        int expTotal = lvArray[lv] - lvArray[lv - 1];
        return 100 * expPart / expTotal;
    }

    public bool IsTargetLevel(int requiredLevel)
    {
        int lv = getUserLv(playerData.exp);
        return requiredLevel <= lv;
    }

    public bool IsAboveTargetStageLimit(int requiredStageLimit)
    {
        int stageId = instance.ActiveStageId;
        // True when the active stage id is at or above the required limit.
        return requiredStageLimit <= stageId;
    }

    public bool IsPreMissionCompleted(int[] preMissionIds)
    {
        // Every listed mission must be present and done; an empty list returns true.
        for (int i = 0; i < preMissionIds.Length; i++)
        {
            if (!playerData.mission.ContainsKey(preMissionIds[i]))
            {
                return false;
            }
            else
            {
                if (!playerData.mission[preMissionIds[i]].isDone)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void CheckIfNeedResetTutorial()
    {
        // Runs only when the tutorial setting is on. Every step is cleared except three that are
        // set back to done, then the setting is switched off and saved, so the reset happens once
        // per request.
        if (playerData.settingTutorialOn)
        {
            for (int i = 0; i < playerData.tutorialDone.Length; i++)
            {
                playerData.tutorialDone[i] = false;
            }
            //以下的不重置
            playerData.tutorialDone[13] = true;
            playerData.tutorialDone[14] = true;
            playerData.tutorialDone[15] = true;

            playerData.settingTutorialOn = false;
            saveLocalUserData();
        }
    }



    public string GetPauseInfo()
    {
        string info = string.Empty;
        return info;
    }
	
	public void SaveOnePlayDataToLog(bool isForceQuit, WaveLogData.ResultCode resultCode)
	{
        // Writes only when both a one-play record and a stage save exist. The row is tab-separated
        // and ends with a trailing tab.
        if (onePlaySaveData != null && stageSaveData != null)
        {
            string info = string.Empty;
            info = info + "1.0.6" + "\t";
            info = info + playerData.playCount.ToString() + "\t";
            info = info + onePlaySaveData.startTime.ToString() + "\t";
            info = info + Common.GetNowTimeSecondsSince1970().ToString() + "\t";         //End Time
            info += isForceQuit ? "1\t" : "0\t";
            info = info + onePlaySaveData.continueTime.ToString() + "\t";
            info = info + onePlaySaveData.continueWave.ToString() + "\t";
            info = info + onePlaySaveData.continueType.ToString() + "\t";
            info = info + stagePlayData.StageCoin.ToString() + "\t";
            info = info + stageSaveData.waveCnt.ToString() + "\t";
            info = info + playerData.catId.ToString() + "\t";
            info = info + stageSaveData.firstBall.ToString() + "\t";
            info = info + stageSaveData.secondBall.ToString() + "\t";
            info = info + onePlaySaveData.ballState + "\t";
            info = info + ((int)resultCode).ToString() + "\t";

            WriteLogData("play_log.txt", info);
        }
	}
	
	public void InitOnePlayData()
	{
        // Records the run's starting snapshot (time, coins, ball levels, best wave for the current
        // cat) and writes it at once, so a forced quit can still be logged from the file.
        onePlaySaveData = new OnePlaySaveData();
        onePlaySaveData.startTime = Common.GetNowTimeSecondsSince1970();
        onePlaySaveData.continueType = 0;
        onePlaySaveData.ballState = GetBallLevelState();
        onePlaySaveData.startCoin = getUserCoin();
        onePlaySaveData.startBestWave = playerData.stageCleared[playerData.catId];
        SaveOnePlayData();
	}
	
    public void SaveOnePlayData()
    {
        string path = Application.persistentDataPath + "/" + GenFileName("one_play_data.gd");
        BinaryFormatter bf = new BinaryFormatter();
        FileStream stream = File.Create(path);
        bf.Serialize(stream, onePlaySaveData);
        stream.Close();
    }
	
	public void UpdatePlayCount()
	{
		// The count is raised, logged and saved together, so the saved count matches the logged
		// one.
		playerData.playCount++;
		EventLog.SaveWithParameters(EventLog.EventType.StartPlay, "playCnt", playerData.playCount.ToString());
		saveLocalUserData();
	}

	
	public string GetBallLevelState()
	{
		string str = string.Empty;
        int len = masterBallData.GetLength(0);
		// Builds one entry per ball id, with 0 for unowned balls. Example: ball 0 at level 3 and
		// ball 4 at level 1 with no others give "30001000". A level of 10 or more would take two
		// characters.
		for (int i = 0; i < len; i++)
		{
			int lv = 0;
			if(playerData.ball.ContainsKey(i))
			{
				lv = getBallLv(i, playerData.ball[i].exp);
			}
			str += lv.ToString();
		}
		return str;
	}

    public void CheckUnlockAvatar()
    {
        bool isChanged = false;
        // Index 0 is skipped because the first avatar starts unlocked. The comparison is strict,
        // and the file is saved only if something changed.
        for (int i = 1; i < Config.avatarUnlockLevel.Length; i++)
        {
            if (endlessResult > Config.avatarUnlockLevel[i] && !playerData.avatarUnlocked[i])
            {
                playerData.avatarUnlocked[i] = true;
                isChanged = true;
            }
        }
        if (isChanged)
        {
            saveLocalUserData();
        }
    }

    public bool IsStaffUnlocked()
    {
        // Requires the highest unlocked stage to be strictly above 30.
        return GetHighestUnlocked() > 30;
    }

    public int GetHighestRecord()
    {
        // Both highest helpers start at 1, so an all-zero stage array still returns 1.
        int highest = 1;
        for (var si = 0; si < playerData.stageCleared.Length; si++)
        {
            highest = highest > playerData.stageCleared[si] ? highest : playerData.stageCleared[si];
        }
        return highest;
    }

    public int GetHighestUnlocked()
    {
        int highest = 1;
        for (var si = 0; si < playerData.stageUnlocked.Length; si++)
        {
            highest = highest > playerData.stageUnlocked[si] ? highest : playerData.stageUnlocked[si];
        }
        return highest;
    }

    public bool IsHomeInteractive()
    {
        // The home screen accepts input only when no tutorial or scene change is running, the
        // extra tutorial is not showing, the cat-unlock tutorials have been seen once their stage
        // is reached, and no wave-map transport is under way.
        return !TutorialManager.Instance.IsShowingTutorial && !SceneManager.Instance.isChangingScene
            && !instance.showExtraTutorial1
            && (instance.GetHighestUnlocked() < 4 || playerData.tutorialDone[(int)Common.Tutorial.UnlockFirstCat])         //最高关
            && (instance.GetHighestUnlocked() < 7 || playerData.tutorialDone[(int)Common.Tutorial.UnlockSecondCat])       //最高关
            && !EndlessWaveMap.Instance.IsTransporting;        //正在传送
    }

    public int GetFreeCoinNumSetting(int type)
    {
        int playNum = 0;
        int[] giftOrAdsArray = new int[]{};
        if (type == 1)
        {
            playNum = playerData.freeCoinAdsCount;
            giftOrAdsArray = Config.adsFreeCoinNum;
        }
        else
        {
            playNum = playerData.freeCoinCount;
            giftOrAdsArray = Config.giftFreeCoinNum;
        }
        int highest = GetHighestRecord();
        // Checks run from the highest tier down, and each tier needs both enough plays and a high
        // enough record. Example: 3 plays with a record of 12 fail tier 3 (12 is not above 13),
        // pass tier 2, and return index 2.
        if(playNum >= 4 && highest > 16) {
            return giftOrAdsArray[4];
        }
        if(playNum >= 3 && highest > 13) {
            return giftOrAdsArray[3];
        }
        if(playNum >= 2 && highest > 10) {
            return giftOrAdsArray[2];
        }
        if(playNum >= 1 && highest > 6) {
            return giftOrAdsArray[1];
        }
        return giftOrAdsArray[0];
    }

    /// <summary>
    /// 判断当前是否属于彩蛋关卡段
    /// </summary>
    public bool IsStaffActiveStage()
    {
        return ActiveStageId == (int)StageAccessor.StaffStageId.Normal;
    }

    /// <summary>
    /// 判断当前是否属于天梯挑战段
    /// </summary>
    public bool IsTianTiChallenge()
    {
        return ActiveStageId == StageAccessor.TIANTI_STAGE_ID;
    }
}
