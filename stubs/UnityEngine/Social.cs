// Engine stand-in: UnityEngine.Social (no social platform here: never signed in, reports answer false).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly NoPlatformUser user = new NoPlatformUser();

        public static ILocalUser localUser { get { return user; } }

        /// <summary>
        /// The score is stored nowhere and the callback gets false before this returns; the engine
        /// passes the score on to the active social platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: no platform; score " + score + " for " + board + " not reported");
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null)
            {
                callback(new IAchievement[0]);
            }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: no platform; leaderboard UI not shown");
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: no platform; achievements UI not shown");
        }

        private sealed class NoPlatformUser : ILocalUser
        {
            public string userName { get { return string.Empty; } }
            public string id { get { return string.Empty; } }
            public bool authenticated { get { return false; } }
            public bool underage { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: no platform; sign-in fails");
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
    }
}
