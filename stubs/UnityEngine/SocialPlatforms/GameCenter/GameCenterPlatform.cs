// Engine stand-in: UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform (no Game Center here).
namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            Debug.Log("GameCenter: no platform; completion banner setting ignored");
        }
    }
}
