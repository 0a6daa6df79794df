/*
 * Tracks a store-wide timed discount through static members. It keeps a window start time and
 * config version in PlayerPrefs and computes the remaining seconds from the configured length. Its
 * flag is true only while time remains and the configured discount list is not empty.
 * CheckInDiscount uses that flag and then searches the discount list for an item id. The same
 * class maps item ids to display names and sprites, and converts between local DateTime values and
 * Unix-second timestamps.
 */
using UnityEngine;
using System;

public class GoodsdiscountController : MonoBehaviour
{
    /// <summary>
    /// Overwritten on every read of SomeGoodsOnDiscount, so it carries no state between calls.
    /// </summary>
    private static bool someGoodsOnDiscount = false;

    public static string lastGoodsDiscountBeginTimeKey
    {
        get
        {
            return Commonfunction.GetPrefKey("last_goods_discount_begin_time");
        }
    }
    public static string lastGoodsDiscountVersionKey
    {
        get
        {
            return Commonfunction.GetPrefKey("last_goods_discount_version");
        }
    }
    public static string SomeGoodsOnDiscountKey
    {
        get
        {
            return Commonfunction.GetPrefKey("some_goods_on_discount");
        }
    }

    /// <summary>
    /// Reading this can write. A changed discount version or a missing start time stores the
    /// current version and now as the new start, which restarts the window.
    /// </summary>
    public static DateTime lastGoodsDiscountBeginTime
    {
        get
        {
            if (Config.Instance.GetGoodsDiscountVersion(false) != PlayerPrefs.GetString(lastGoodsDiscountVersionKey) || !PlayerPrefs.HasKey(lastGoodsDiscountBeginTimeKey))
            {
                PlayerPrefs.SetString(lastGoodsDiscountVersionKey,Config.Instance.GetGoodsDiscountVersion(false));
                PlayerPrefs.SetString(lastGoodsDiscountBeginTimeKey, DateTimeToTimeStamp(DateTime.Now).ToString());
                return DateTime.Now;
            }
            // The start is stored as a decimal string of Unix seconds; Convert.ToInt32 throws if
            // it is not a valid int.
            return TimeStampToLocalTime(Convert.ToInt32(PlayerPrefs.GetString(lastGoodsDiscountBeginTimeKey)));
        }
    }

    public static int goodsOnDiscountRemainingTime
    {
        get
        {
            // For example, a configured length of 3600 s and a start 1000 s ago give 2600. Once
            // elapsed time reaches the length, the value is clamped to 0.
            int discountTime = Config.Instance.GetGoodsDiscountTime(false) - (int)(DateTime.Now - lastGoodsDiscountBeginTime).TotalSeconds;
            if (discountTime <= 0)
            {
                discountTime = 0;
                SomeGoodsOnDiscount = false;
            }
            return discountTime;
        }
    }
    /// <summary>
    /// The getter recomputes from time and config on each call, first starting a new window if the
    /// version changed. The setter only writes the private field.
    /// </summary>
    public static bool SomeGoodsOnDiscount
    {
        get
        {
            someGoodsOnDiscount = false;
            if (goodsOnDiscountRemainingTime >0 && Config.Instance.GetGoodsDiscountJson(false).Count > 0 )
            {
                someGoodsOnDiscount = true;
            }
            return someGoodsOnDiscount;
        }
        set
        {
            someGoodsOnDiscount = value;
        }
    }

    /// <summary>
    /// Adds the seconds to the Unix epoch expressed in local time. The int overload reads stored
    /// stamps; the long overload takes wider values.
    /// </summary>
    public static DateTime TimeStampToLocalTime(int timeStamp)
    {
        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).ToLocalTime();
        return start.AddSeconds(timeStamp);
    }

    public static DateTime TimeStampToLocalTime(long timeStamp)
    {
        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).ToLocalTime();
        return start.AddSeconds(timeStamp);
    }

    /// <summary>
    /// Both operands are local, so the difference is the Unix time in seconds, truncated to int.
    /// For example, the local epoch plus 90 s gives 90.
    /// </summary>
    public static int DateTimeToTimeStamp(DateTime time)
    {
        return (int)(time - new DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc).ToLocalTime()).TotalSeconds;
    }


	// Use this for initialization
	void Start () {
        
	}
	
	
    /// <summary>
    /// Fragments take their name from LocalizationManager.dictionary by id. Packs and currencies,
    /// including three store product ids, get fixed names. Any other id returns an empty string.
    /// </summary>
    public static string GetItemNameByItemID(string itemID)
    {
        int type = 0;
        int num = 0;
        switch (itemID)
        {
            case "rocket_fragment":
                num = 4;
                type = 1;
                break;

            case "fighter_fragment":
                num = 4;
                type = 1;
                break;

            case "snow_fragment":
                num = 4;
                type = 1;
                break;

            case "bomb_fragment":
                num = 4;
                type = 1;
                break;

            case "magnet_fragment":
                num = 4;
                type = 1;
                break;

            case "drill_fragment":
                num = 4;
                type = 1;
                break;

            case "fairy_fragment":
                num = 4;
                type = 1;
                break;

            case "ninja_fragment":
                num = 4;
                type = 1;
                break;

            case "revive_pack_1":
                type = 2;
                break;

            case "time_revive_pack_1":
                type = 3;
                break;

            case "stamina_pack_1":
                type = 4;
                break;
            
            case "com.solvetec.cubecatboom1.1.6":
            case "com.solvetec.cubecatboom1.2.30":
            case "com.solvetec.cubecatboom1.3.68":
                type = 5;
                break;

            case "coin_pack_1":
            case "coin_pack_2":
            case "coin_pack_3":
                type = 6;
                break;
        }
        if (type == 1)
        {
            return LocalizationManager.dictionary[itemID.Replace("ball","cat")];
        }
        else if (type == 2)
        {
            return "喵复活";
        }
        else if (type == 3)
        {
            return "喵沙漏";
        }
        else if (type == 4)
        {
            return "喵电池";
        }
        else if (type == 5)
        {
            return "能量块";
        }
        else if (type == 6)
        {
            return "喵币";
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same id groups as GetItemNameByItemID but gives each fragment its own sprite
    /// number; for example, magnet_fragment loads Sprite/Fragments/fragment_6. Packs and currencies
    /// load from Sprite/Items, and an unknown id returns null.
    /// </summary>
    public static Sprite GetItemSpriteByItemID(string itemID)
    {
        int type = 0;
        int num = 0;
        switch (itemID)
        {
            case "rocket_fragment":
                num = 4;
                type = 1;
                break;
            case "fighter_fragment":
                num = 7;
                type = 1;
                break;
            case "snow_fragment":
                num = 2;
                type = 1;
                break;
            case "bomb_fragment":
                num = 1;
                type = 1;
                break;
            case "magnet_fragment":
                num = 6;
                type = 1;
                break;
            case "drill_fragment":
                num = 3;
                type = 1;
                break;
            case "fairy_fragment":
                num = 5;
                type = 1;
                break;
            case "ninja_fragment":
                num = 0;
                type = 1;
                break;
            case "revive_pack_1":
                type = 2;
                break;
            case "time_revive_pack_1":
                type = 3;
                break;
            case "stamina_pack_1":
                type = 4;
                break;
            
            case "com.solvetec.cubecatboom1.1.6":
            case "com.solvetec.cubecatboom1.2.30":
            case "com.solvetec.cubecatboom1.3.68":
                type = 5;
                break;
            case "coin_pack_1":
            case "coin_pack_2":
            case "coin_pack_3":
                type = 6;
                break;
        }
        if (type == 1)
        {            
            return Resources.Load<Sprite>("Sprite/Fragments/fragment_" + num.ToString());
        }
        else if (type == 2)
        {
            return Resources.Load<Sprite>("Sprite/Items/revive");
        }
        else if (type == 3)
        {
            return Resources.Load<Sprite>("Sprite/Items/time_revive");
        }
        else if (type == 4)
        {
            return Resources.Load<Sprite>("Sprite/Items/stamina");
        }
        else if (type == 5)
        {
            return Resources.Load<Sprite>("Sprite/Items/ruby");
        }
        else if (type == 6)
        {
            return Resources.Load<Sprite>("Sprite/Items/coin");
        }
        return null;
    }
    
    /// <summary>
    /// Returns false straight away when no discount is running. Otherwise it returns true on the
    /// first discount entry whose type equals itemID exactly.
    /// </summary>
    public static bool CheckInDiscount(string itemID)
    {
        if(!SomeGoodsOnDiscount)
        {
            return false;
        }
        foreach(GoodsDiscount goodsDiscount in Config.Instance.GetGoodsDiscountJson(false).Values)
        {
            if (goodsDiscount.type == itemID)
            {
                print("InDiscount!!!!!!===" + itemID);
                return true;
            }
        }
        return false;
    }
}
