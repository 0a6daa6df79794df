// Plugin stand-in: QuickSDK (quicksdk.GameRoleInfo and QuickSDKEventHandler): role reports go to the log.
using UnityEngine;

namespace quicksdk
{
    public class GameRoleInfo
    {
        public string gameRoleBalance;
        public string gameRoleID;
        public string gameRoleLevel;
        public string gameRoleName;
        public string partyName;
        public string serverID;
        public string serverName;
        public string vipLevel;
        public string roleCreateTime;
        public string gameRoleGender;
        public string gameRolePower;
        public string partyId;
        public string professionId;
        public string profession;
        public string partyRoleId;
        public string partyRoleName;
        public string friendlist;
    }
}

public class QuickSDKEventHandler
{
    private static readonly QuickSDKEventHandler instance = new QuickSDKEventHandler();

    public static QuickSDKEventHandler Instance
    {
        get { return instance; }
    }

    // Reports a created role to the channel SDK (here: the log).
    public void onCreatRole(quicksdk.GameRoleInfo info)
    {
        Debug.Log("QuickSDK: role created " + info.gameRoleID + " " + info.gameRoleName + " level " + info.gameRoleLevel
            + " on " + info.serverName);
    }
}
