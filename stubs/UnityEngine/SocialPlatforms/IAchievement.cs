// Engine stand-in: UnityEngine.SocialPlatforms.IAchievement.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The engine's interface also has hidden, lastReportedDate and ReportProgress; this one does
    /// not.
    /// </summary>
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }
}
