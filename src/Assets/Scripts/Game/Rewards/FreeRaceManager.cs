/*
 * Turns the saved completed free-race checkpoints into compensation rewards once, then empties
 * that list, and can add a list of rewards into one.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using DB.Meta.SmallSerializables;
using DI;
using SaveData;

// Free races are gone since version 1571; the checkpoints completed before are compensated.
public class FreeRaceManager
{
    private FreeRaceSaveData save
    {
        get { return DependencyInjector.Resolve<SaveDataProxy>().Get<FreeRaceSaveData>(); }
    }

    public bool IsHaveCompletedChekpoints()
    {
        return save.completedCheckpointIds.Count > 0;
    }

    public List<DropReward> GetCompensation1571Rewards()
    {
        var model = DependencyInjector.Resolve<BaseModel>();
        var rewards = new List<DropReward>();
        foreach (var checkpointId in save.completedCheckpointIds)
        {
            var checkpoint = model.GetById<FreeRaceCheckpointMetaGrom>(checkpointId);
            // Checkpoint ids without data are skipped, but they are still cleared below.
            if (checkpoint != null)
            {
                rewards.Add(checkpoint.compensation);
            }
        }
        // Cleared and saved, so a second call returns an empty list and IsHaveCompletedChekpoints
        // turns false.
        save.completedCheckpointIds.Clear();
        save.Save();
        return rewards;
    }

    public static DropReward GetSummOfDropReward(List<DropReward> rewards)
    {
        var summary = new DropReward();
        foreach (var reward in rewards)
        {
            // The drop amounts go into the actual fields, which RewardManager.AddReward reads; for
            // example, drops of 5 and 10 gold sum to 15 actualGold.
            summary.actualGold += reward.dropGold.amount;
            summary.actualCoins += reward.dropCoins.amount;
            summary.actualExperience += reward.actualExperience;
        }
        return summary;
    }
}
