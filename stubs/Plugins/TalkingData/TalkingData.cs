// Plugin stand-in: TalkingData analytics (TalkingDataGA, TDGAAccount): sessions and accounts go to the log.
using UnityEngine;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingData: session start, app " + appId + ", channel " + channelId);
    }
}

public class TDGAAccount
{
    public string accountId;

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TalkingData: account " + accountId);
        TDGAAccount account = new TDGAAccount();
        account.accountId = accountId;
        return account;
    }
}
