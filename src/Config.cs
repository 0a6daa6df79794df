using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Game tables. Ball, cat-ball and treasure tables are fixed here. The dynamic settings (ads, ladder
/// boxes, goods discounts) come from the bundled Resources/Json/dynamic_config: read on first use,
/// and read again by UpdateDynamicConfigs while the loading screen runs.
/// </summary>
public class Config
{
    private const string DYNAMIC_CONFIG_PATH = "Json/dynamic_config";
    private const int BALL_COUNT = 8;
    private const int BALL_LEVEL_COUNT = 6;

    public static Color COLOR_RED = new Color(1f, 0.25f, 0.25f, 1f);

    // Level tables: level n starts at entry n-1, so entry 0 is 0. BallData.exp counts upgrades (0 to
    // 5), giving ball levels 1 to 6 and skill levels 1 to 3.
    public static int[] PLAYER_LEVEL_EXP = { 0, 100, 300, 600, 1000, 1500 };
    public static int[] BALL_LEVEL_EXP = { 0, 1, 2, 3, 4, 5 };
    public static int[] BALL_SKILL_LEVEL_EXP = { 0, 2, 4 };

    /// <summary>
    /// Top attack by [ball id, ball level - 1].
    /// </summary>
    public static int[,] BALL_LV_ATK =
    {
        { 12, 15, 18, 21, 24, 27 },
        { 14, 17, 20, 23, 26, 29 },
        { 11, 14, 17, 20, 23, 26 },
        { 13, 16, 19, 22, 25, 28 },
        { 12, 15, 19, 23, 26, 28 },
        { 13, 16, 19, 22, 25, 28 },
        { 11, 14, 17, 20, 23, 26 },
        { 15, 18, 21, 24, 27, 30 },
    };

    /// <summary>
    /// By ball id: a ball shows once the highest unlocked wave is above this. Game.InitData swaps
    /// the rocket (4) and fighter (7) entries for players who own the fighter but not the rocket.
    /// </summary>
    public static int[] BALL_UNLOCK_CON = { 26, 3, 13, 10, 0, 16, 20, 6 };

    /// <summary>
    /// By cat id (entry 0, the white cat, is always unlocked): an endless result above this
    /// unlocks the cat.
    /// </summary>
    public static int[] avatarUnlockLevel = { 0, 30, 40, 50 };

    // Free coins per tier (see Game.GetFreeCoinNumSetting).
    public static int[] adsFreeCoinNum = { 100, 150, 200, 250, 300 };
    public static int[] giftFreeCoinNum = { 50, 80, 100, 130, 160 };

    private static string[] BALL_NAMES = { "ninja_cat", "bomb_cat", "snow_cat", "drill_cat", "rocket_cat", "fairy_cat", "magnet_cat", "fighter_cat" };
    private static int[] BALL_SPEED_BASE = { 104, 100, 98, 102, 103, 101, 99, 106 };
    private static int[] BALL_CRITICAL_BASE = { 3, 1, 1, 2, 1, 2, 1, 4 };
    /// <summary>
    /// By ball id: rarity 1 to 3, which sets the fragment costs.
    /// </summary>
    private static int[] BALL_RARE = { 3, 1, 1, 2, 1, 2, 3, 2 };
    private static int[,] FRAGMENT_COST =
    {
        { 10, 10, 20, 30, 50, 80 },
        { 20, 15, 30, 50, 80, 120 },
        { 30, 20, 40, 60, 100, 150 },
    };
    /// <summary>
    /// The number shown in each ball's skill text, by [ball id, ball level - 1].
    /// </summary>
    private static int[,] SKILL_VALUE =
    {
        { 1, 1, 2, 2, 2, 2 },
        { 100, 100, 150, 150, 200, 200 },
        { 100, 100, 200, 200, 300, 300 },
        { 100, 100, 200, 200, 300, 300 },
        { 1, 1, 2, 2, 3, 3 },
        { 20, 22, 24, 26, 28, 30 },
        { 1, 1, 2, 2, 3, 3 },
        { 10, 10, 12, 12, 14, 14 },
    };

    // Stat chart values by [ball id, ball level - 1] (see Penta for their ranges).
    public static float[,] atkOfBall = BallTable((b, l) => (BALL_LV_ATK[b, l] - 10) / 4f);
    public static float[,] spdOfBall = BallTable((b, l) => BALL_SPEED_BASE[b] + 2 * l);
    public static float[,] crtOfBall = BallTable((b, l) => BALL_CRITICAL_BASE[b] + l);
    public static float[,] chgOfBall = BallTable((b, l) => 2f + 0.1f * (l / 2));
    public static float[,] rdyOfBall = BallTable((b, l) => 10f - 0.5f * l);

    private static Config _instance;

    public static Config Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Config();
            }
            return _instance;
        }
    }

    /// <summary>
    /// By cat-ball name (Game.masterBallData column 1): row 0 is the unlock, rows 1 to 5 the
    /// upgrades. Coins are the store prices (ShopItemAssets.BALL_PRICE_ENDLESS).
    /// </summary>
    public Dictionary<string, List<CatballCosts>> _catballCosts = new Dictionary<string, List<CatballCosts>>();
    /// <summary>
    /// By cat-ball name, rows ball level - 1.
    /// </summary>
    public Dictionary<string, List<CatballProperties>> _catballProperties = new Dictionary<string, List<CatballProperties>>();
    /// <summary>
    /// Price of an unbought ball, by the current ball's star count ("10") or DefaultKey.
    /// </summary>
    public Dictionary<string, CatballCosts> catballCosts = new Dictionary<string, CatballCosts>();
    /// <summary>
    /// Result treasure by [rank 1..5][box id 1..3].
    /// </summary>
    public Dictionary<int, Dictionary<int, BoxDraw>> _boxDraw = new Dictionary<int, Dictionary<int, BoxDraw>>();
    /// <summary>
    /// Fragments in a result treasure by [rank 1..5][box id 1..3][rarity].
    /// </summary>
    public Dictionary<int, Dictionary<int, Dictionary<int, BoxFragments>>> _boxFragments = new Dictionary<int, Dictionary<int, Dictionary<int, BoxFragments>>>();

    private DynamicConfig dynamicConfig = new DynamicConfig();
    private MonoBehaviour updateRunner;
    private float updateProgress = 1f;

    public class CatballCosts
    {
        public const string DefaultKey = "default";

        public int fragment;
        public int coin;
        /// <summary>
        /// 1 to 3.
        /// </summary>
        public int rare;
        public int cost;
    }

    public class CatballProperties
    {
        public int attackDown;
        public int attackUp;
        public int critical;
        public int speed;
        /// <summary>
        /// Fills the "%s" of the ball's "_skill_desc" text.
        /// </summary>
        public string[] skillDesc;
    }

    public class BoxDraw
    {
        public int coin;
        public int weight;
    }

    public class BoxFragments
    {
        public int fragments;
    }

    /// <summary>
    /// The shape of Json/dynamic_config.
    /// </summary>
    private class DynamicConfig
    {
        public Dictionary<string, bool> adOn = new Dictionary<string, bool>();
        public Dictionary<string, int> adInterval = new Dictionary<string, int>();
        /// <summary>
        /// Pairs of {highest record above, coins}, ascending.
        /// </summary>
        public int[][] adFreeCoin = new int[0][];
        public string tiantiBoxVersion = "0";
        public List<TiantiBox> tiantiBoxes = new List<TiantiBox>();
        public string goodsDiscountVersion = "0";
        public int goodsDiscountTime;
        public List<GoodsDiscount> goodsDiscounts = new List<GoodsDiscount>();
    }

    private Config()
    {
        for (int b = 0; b < BALL_COUNT; b++)
        {
            List<CatballCosts> costs = new List<CatballCosts>();
            List<CatballProperties> properties = new List<CatballProperties>();
            int rare = BALL_RARE[b];
            for (int l = 0; l < BALL_LEVEL_COUNT; l++)
            {
                CatballCosts cost = new CatballCosts();
                cost.fragment = FRAGMENT_COST[rare - 1, l];
                cost.coin = ShopItemAssets.BALL_PRICE_ENDLESS[b, l];
                cost.rare = rare;
                cost.cost = cost.coin;
                costs.Add(cost);

                CatballProperties property = new CatballProperties();
                property.attackUp = BALL_LV_ATK[b, l];
                property.attackDown = BALL_LV_ATK[b, 0] - 1 + l;
                property.critical = (int)crtOfBall[b, l];
                property.speed = (int)spdOfBall[b, l];
                property.skillDesc = new string[] { SKILL_VALUE[b, l].ToString() };
                properties.Add(property);
            }
            string name = BallName(b);
            _catballCosts[name] = costs;
            _catballProperties[name] = properties;
        }

        catballCosts[CatballCosts.DefaultKey] = new CatballCosts { cost = 3000 };
        catballCosts["10"] = new CatballCosts { cost = 2000 };

        int[] boxWeight = { 0, 60, 30, 10 };
        for (int rank = 1; rank <= 5; rank++)
        {
            _boxDraw[rank] = new Dictionary<int, BoxDraw>();
            _boxFragments[rank] = new Dictionary<int, Dictionary<int, BoxFragments>>();
            for (int box = 1; box <= 3; box++)
            {
                _boxDraw[rank][box] = new BoxDraw { coin = 100 * rank * box, weight = boxWeight[box] };
                Dictionary<int, BoxFragments> fragments = new Dictionary<int, BoxFragments>();
                fragments[1] = new BoxFragments { fragments = rank + 2 * box };
                fragments[2] = new BoxFragments { fragments = box >= 2 ? rank + 2 * box - 3 : 0 };
                fragments[3] = new BoxFragments { fragments = box == 3 ? rank : 0 };
                _boxFragments[rank][box] = fragments;
            }
        }

        ApplyDynamicConfig(LoadDynamicConfigText());
    }

    /// <summary>
    /// The endless stage definition.
    /// </summary>
    public JSONObject GetStageData()
    {
        return new StageAccessor().getStageInfoById(StageAccessor.ENDLESS_STAGE_ID);
    }

    #region Dynamic config

    /// <summary>
    /// False only while an update is running.
    /// </summary>
    public bool canUpdateDynamicConfig
    {
        get { return !IsUpdating(); }
    }

    /// <summary>
    /// Reads Json/dynamic_config again over a few frames. runner is the object running this
    /// coroutine; if it is destroyed first, the update counts as abandoned and a new one may start.
    /// </summary>
    public IEnumerator UpdateDynamicConfigs(MonoBehaviour runner)
    {
        updateRunner = runner;
        updateProgress = 0f;
        yield return null;

        string text = LoadDynamicConfigText();
        updateProgress = 0.5f;
        yield return null;

        ApplyDynamicConfig(text);
        updateProgress = 1f;
        updateRunner = null;
    }

    public bool IsUpdateDynamicConfigDone()
    {
        return !IsUpdating();
    }

    /// <summary>
    /// 0 to 1; 1 whenever no update is running.
    /// </summary>
    public float GetUpdateDynamicConfigProgress()
    {
        return IsUpdating() ? updateProgress : 1f;
    }

    private bool IsUpdating()
    {
        return updateProgress < 1f && updateRunner != null;
    }

    private string LoadDynamicConfigText()
    {
        TextAsset asset = Resources.Load(DYNAMIC_CONFIG_PATH) as TextAsset;
        return asset == null ? null : asset.text;
    }

    private void ApplyDynamicConfig(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        dynamicConfig = JsonMapper.ToObject<DynamicConfig>(text);
    }

    public bool IsAdOn(string key)
    {
        bool on;
        return dynamicConfig.adOn.TryGetValue(key, out on) && on;
    }

    public int GetAdIntervalSeconds(string key)
    {
        int seconds;
        return dynamicConfig.adInterval.TryGetValue(key, out seconds) ? seconds : 0;
    }

    /// <summary>
    /// Coins of the free-coin ad: the last tier whose record is below highestRecord.
    /// </summary>
    public int GetAdFreeCoinAmount(int highestRecord)
    {
        int coins = 0;
        foreach (int[] tier in dynamicConfig.adFreeCoin)
        {
            if (highestRecord > tier[0])
            {
                coins = tier[1];
            }
        }
        return coins;
    }

    /// <summary>
    /// Version of the ladder box list; part of the ladder PlayerPrefs keys, so a new version starts
    /// the ladder record and boxes afresh. reload reads the bundled file first.
    /// </summary>
    public string GetTiantiBoxVersion(bool reload)
    {
        if (reload)
        {
            ApplyDynamicConfig(LoadDynamicConfigText());
        }
        return dynamicConfig.tiantiBoxVersion;
    }

    /// <summary>
    /// The ladder boxes by id, in file order.
    /// </summary>
    public Dictionary<int, TiantiBox> GetTiantiBoxesJson()
    {
        Dictionary<int, TiantiBox> boxes = new Dictionary<int, TiantiBox>();
        foreach (TiantiBox box in dynamicConfig.tiantiBoxes)
        {
            boxes[box.id] = box;
        }
        return boxes;
    }

    public string GetGoodsDiscountVersion(bool reload)
    {
        if (reload)
        {
            ApplyDynamicConfig(LoadDynamicConfigText());
        }
        return dynamicConfig.goodsDiscountVersion;
    }

    /// <summary>
    /// Length of the goods discount window in seconds.
    /// </summary>
    public int GetGoodsDiscountTime(bool reload)
    {
        if (reload)
        {
            ApplyDynamicConfig(LoadDynamicConfigText());
        }
        return dynamicConfig.goodsDiscountTime;
    }

    /// <summary>
    /// The discounted goods by store item id.
    /// </summary>
    public Dictionary<string, GoodsDiscount> GetGoodsDiscountJson(bool reload)
    {
        if (reload)
        {
            ApplyDynamicConfig(LoadDynamicConfigText());
        }
        Dictionary<string, GoodsDiscount> goods = new Dictionary<string, GoodsDiscount>();
        foreach (GoodsDiscount good in dynamicConfig.goodsDiscounts)
        {
            goods[good.type] = good;
        }
        return goods;
    }

    #endregion

    #region Fragments

    /// <summary>
    /// Fragments of the ball the player has collected: those held plus those spent on its unlock
    /// and upgrades.
    /// </summary>
    public int CountFragments(int ballId)
    {
        int count = StoreInventory.GetItemBalance(ShopScript.ballFragmentIds[ballId]);
        if (Game.instance != null && Game.instance.playerData != null && Game.instance.playerData.ball.ContainsKey(ballId))
        {
            List<CatballCosts> costs = _catballCosts[BallName(ballId)];
            int upgrades = Mathf.Clamp(Game.instance.playerData.ball[ballId].exp, 0, BALL_LEVEL_COUNT - 1);
            for (int row = 0; row <= upgrades; row++)
            {
                count += costs[row].fragment;
            }
        }
        return count;
    }

    /// <summary>
    /// True once the collected fragments pay for the unlock and every upgrade.
    /// </summary>
    public bool IsFragmentsMax(int ballId)
    {
        int total = 0;
        foreach (CatballCosts cost in _catballCosts[BallName(ballId)])
        {
            total += cost.fragment;
        }
        return CountFragments(ballId) >= total;
    }

    /// <summary>
    /// True when no ball of this rarity can still use fragments (or no ball has it).
    /// </summary>
    public bool IsRareMaxOrHide(int rare)
    {
        for (int b = 0; b < BALL_COUNT; b++)
        {
            if (BALL_RARE[b] == rare && !IsFragmentsMax(b))
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    /// <summary>
    /// The cat-ball name of a ball id, as in Game.masterBallData column 1.
    /// </summary>
    private static string BallName(int ballId)
    {
        return BALL_NAMES[ballId];
    }

    private static float[,] BallTable(Func<int, int, float> value)
    {
        float[,] table = new float[BALL_COUNT, BALL_LEVEL_COUNT];
        for (int b = 0; b < BALL_COUNT; b++)
        {
            for (int l = 0; l < BALL_LEVEL_COUNT; l++)
            {
                table[b, l] = value(b, l);
            }
        }
        return table;
    }
}
