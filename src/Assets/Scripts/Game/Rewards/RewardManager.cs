/*
 * Looks up chapter rewards by chapter id and pays out a DropReward's gold, coins and experience.
 */
using DB;
using DB.Meta;
using DB.Meta.SmallSerializables;
using DI;

public static class RewardManager
{
    public static ChapterRewardMeta GetChapterReward(int chapterId)
    {
        return DependencyInjector.Resolve<BaseModel>().GetById<ChapterRewardMeta>(chapterId);
    }

    public static void AddReward(DropReward reward)
    {
        // Each of the three adds saves on its own.
        MoneyManager.instance.AddGold(reward.actualGold);
        MoneyManager.instance.AddMoney(reward.actualCoins);
        DependencyInjector.Resolve<PlayerManager>().AddExperience(reward.actualExperience);
    }
}
