// Plugin stand-in: the platform SDK behind PeldaraSDKHelper (channel sign-in and billing, ads, analytics): it answers the
// game's receivers by object and method name, as the native SDK does: a local guest signs in, video ads play to their end,
// interstitials show, billing answers unpaid (cancelled), analytics go to the log.
using System;
using System.IO;
using UnityEngine;

namespace Peldara
{
    public static class PlatformSdk
    {
        // Set only by tests: while true, Pay answers paid.
        public static bool TestPays;

        // Answers SDKCallback.OnInitSuc.
        public static void Init()
        {
            Debug.Log("PlatformSdk: init");
            NativeBridge.Send("SDKCallback", "OnInitSuc", null);
        }

        // Signs in the local guest (the same id on every run): SDKCallback.OnLoginResult({"result":1,"userinfo":"id|name|level"}).
        public static void Login()
        {
            string id = GuestId();
            Debug.Log("PlatformSdk: login as guest " + id);
            NativeBridge.Send("SDKCallback", "OnLoginResult", "{\"result\":1,\"userinfo\":\"" + id + "|Guest|1\"}");
        }

        public static void Logout()
        {
            Debug.Log("PlatformSdk: logout");
        }

        public static void SetRoleData(string roleId, string roleName, string roleLevel)
        {
            Analytics("role " + roleId + " " + roleName + " level " + roleLevel);
        }

        public static void SetPlayerLevel(int level)
        {
            Analytics("player level " + level);
        }

        public static void SessionStart()
        {
            Analytics("session start");
        }

        public static void SessionEnd()
        {
            Analytics("session end");
        }

        public static void SendEvent(string eventId)
        {
            Analytics("event " + eventId);
        }

        public static void SendEventWithParam(string eventId, string key, string value)
        {
            Analytics("event " + eventId + " " + key + "=" + value);
        }

        public static void ItemPurchase(string itemId, int amount, int price)
        {
            Analytics("item got " + itemId + " x" + amount + " price " + price);
        }

        public static void ItemUse(string itemId, int amount)
        {
            Analytics("item used " + itemId + " x" + amount);
        }

        public static void SendMissionBegin(string missionId)
        {
            Analytics("mission begin " + missionId);
        }

        public static void SendMissionCompleted(string missionId)
        {
            Analytics("mission completed " + missionId);
        }

        public static void SendMissionFailed(string missionId, string cause)
        {
            Analytics("mission failed " + missionId + " (" + cause + ")");
        }

        public static bool CouldShowAd()
        {
            return true;
        }

        // The video plays to its end: PeldaraAndroidSdkObj.PlayVideoAdSuccessCallback("completed").
        public static void PlayVideoAd()
        {
            Debug.Log("PlatformSdk: video ad");
            NativeBridge.Send("PeldaraAndroidSdkObj", "PlayVideoAdSuccessCallback", "completed");
        }

        // The interstitial shows: PeldaraAndroidSdkObj.ShowInterstitialtAdSuccessCallback(placement).
        public static void ShowInterstitialAd(string placement)
        {
            Debug.Log("PlatformSdk: interstitial ad " + placement);
            NativeBridge.Send("PeldaraAndroidSdkObj", "ShowInterstitialtAdSuccessCallback", placement ?? "");
        }

        public static void ShowRecommendAd()
        {
            Debug.Log("PlatformSdk: recommend ad shown");
        }

        public static void CloseRecommendAd()
        {
            Debug.Log("PlatformSdk: recommend ad closed");
        }

        // Billing answers unpaid: SDKCallback.PayResult({"result":"2"}) (cancelled); {"result":"0"} only while TestPays,
        // except the remove-ads product, paid through its own receiver PeldaraAndroidSdkObj.PurchaseRemoveAdSuccess.
        public static void Pay(string productId)
        {
            Debug.Log("PlatformSdk: pay " + productId + (TestPays ? ": paid (test)" : ": cancelled (unpaid)"));
            if (TestPays && productId.EndsWith(".removead"))
            {
                NativeBridge.Send("PeldaraAndroidSdkObj", "PurchaseRemoveAdSuccess", null);
                return;
            }
            NativeBridge.Send("SDKCallback", "PayResult", TestPays ? "{\"result\":\"0\"}" : "{\"result\":\"2\"}");
        }

        // No app store here: PeldaraAndroidSdkObj.ProductRequestFailed(reason).
        public static void GetIAPInfo()
        {
            NativeBridge.Send("PeldaraAndroidSdkObj", "ProductRequestFailed", "no app store");
        }

        private static void Analytics(string text)
        {
            Debug.Log("Analytics: " + text);
        }

        // Kept in a file under persistentDataPath, so the guest is the same on every run.
        private static string GuestId()
        {
            string file = Path.Combine(Application.persistentDataPath, "platform_guest_id.txt");
            if (File.Exists(file))
            {
                string saved = File.ReadAllText(file).Trim();
                if (saved.Length > 0)
                {
                    return saved;
                }
            }
            string id = "guest-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, id);
            return id;
        }
    }
}
