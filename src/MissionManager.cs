using System.Collections.Generic;

/// <summary>
/// Advances the missions of a stage play (StageManager.affectedMission) and pays their rewards
/// into the present box.
/// </summary>
public class MissionManager
{
    /// <summary>
    /// Adds amount to every affected mission of the category. Each condition level passed by the
    /// addition sends its rewards to the present box and queues a notification.
    /// </summary>
    public void HandleMission(List<MissionDTO> affected, int category, int amount)
    {
        if (amount <= 0)
        {
            return;
        }
        PlayerData playerData = Game.instance.playerData;
        for (int i = 0; i < affected.Count; i++)
        {
            MissionDTO mission = affected[i];
            if (mission.Category != category)
            {
                continue;
            }
            MissionData data;
            if (!playerData.mission.TryGetValue(mission.Id, out data))
            {
                data = new MissionData();
                playerData.mission[mission.Id] = data;
            }
            if (data.isDone)
            {
                continue;
            }
            int oldCount = data.count;
            data.count += amount;
            for (int level = 0; level < mission.condition.Count; level++)
            {
                ConditionDTO cond = mission.condition[level];
                if (oldCount < cond.Threshold && data.count >= cond.Threshold)
                {
                    SendRewards(mission, cond);
                    if (NotificationCtrl.Instance != null)
                    {
                        NotificationCtrl.Instance.AddMissionNotification(mission, level);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks as done the affected missions whose last condition is reached.
    /// </summary>
    public void HandleMissionWhenGameEnd(List<MissionDTO> affected)
    {
        PlayerData playerData = Game.instance.playerData;
        for (int i = 0; i < affected.Count; i++)
        {
            MissionDTO mission = affected[i];
            MissionData data;
            if (mission.condition.Count == 0 || !playerData.mission.TryGetValue(mission.Id, out data))
            {
                continue;
            }
            if (data.count >= mission.condition[mission.condition.Count - 1].Threshold)
            {
                data.isDone = true;
            }
        }
    }

    private void SendRewards(MissionDTO mission, ConditionDTO cond)
    {
        for (int r = 0; r < cond.reward.Count; r++)
        {
            ConditionDTO.Reward reward = cond.reward[r];
            Game.instance.playerData.presentBox.Add(new PresentData(reward.ItemId, reward.Count, mission.Title, Common.GetCurrentTime()));
        }
    }
}
