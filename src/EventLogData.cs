/*
 * Appends one tab-separated record per event to "event_log.txt" through
 * Game.instance.WriteLogData. Each record holds the literal "1.0.6", the numeric event code, the
 * current Unix time in seconds and the caller's data, each followed by a tab.
 */
using UnityEngine;

public class EventLogData
{
    /// <summary>
    /// The numbers in the trailing comments are the codes written to the log, and they come from
    /// declaration order. Inserting or reordering members shifts every later code and changes what
    /// earlier log records mean.
    /// </summary>
    public enum EventType{
        InitPlayData,               //0

        ViewComic,                  //1

        CoinChanged,                //2
        GetGiftCoin,                //3
        BuyCoin,                    //4
        BuyAvatar,                  //5

        UnlockBall,                 //6
        UpgradeBall,                //7
        Transport,                  //8
        ReviveByCoin,               //9
        ReviveByViewAd,             //10
        DoubleCoin,                 //11
        GetAdCoin,                  //12
        Retire,                     //13

        FinishTutorial,             //14

        TGLogin,                    //15

        RateUs,                     //16

        BuyStamina,                 //17
        GetGiftStamina,             //18
        StaminaChanged,             //19

        GetAchieveReward,           //20

        BuyRevive,                  //21
        ReviveChanged,              //22
        ReviveByItem,               //23
        AddTimeByItem,              //24

        GetGiftRevive,              //25
        GetGiftTime,                //26
        GetGiftFragment,            //27

        TransportNew,               //28

        ShowLeaderboard,            //29
        ShowAchivements,            //30
        Login,                      //31

        FragmentChanged,            //32

        BuyTimeRevive,              //33
        BuyRuby,                    //34
        BuyFragment,                //35
        AddTimeByViewAd,            //36
        TimeReviveChanged,          //37
        BuyUnlockBall,              //38
        BuyRemoveAd,                //39
        BuyDiscount,                //40
    }

    /// <summary>
    /// SaveEventData(EventType.BuyCoin, "100") writes "1.0.6\t4\t&lt;seconds&gt;\t100\t". The
    /// record ends with a tab, and no line break is added here.
    /// </summary>
    public void SaveEventData(EventType type, string data){
        string dataStr = string.Empty;

        dataStr += "1.0.6" + "\t";
        dataStr += ((int)type).ToString() + "\t";
        dataStr += Common.GetNowTimeSecondsSince1970().ToString() + "\t";
        dataStr += data + "\t";
        
        Game.instance.WriteLogData("event_log.txt", dataStr);
    }
}
