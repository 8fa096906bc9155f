using System.Collections.Generic;
using System.Threading;
using DB;
using DB.Meta;
using DB.Meta.Extensions;
using DI;
using SaveData;
using UI.Context;
using UI.Context.Finish.Animations;
using UnityEngine;
using Utils.CustomEvents;
using Xunit;

public class RewardsTests
{
    private static ContextOwner owner => DependencyInjector.Resolve<ContextOwner>();
    private static MoneyManager money => MoneyManager.instance;

    private static T Top<T>() where T : BaseContext => owner.GetTopContextItem(false) as T;

    private static void Frames(int count) => PlayerLoop.RunFrames(count, 0.1f);

    private static void Queue(GameNotifyEvent gameEvent) => GameNotifyManager.instance.AddGameEvent(gameEvent);

    private static int Count(string stringId) => Inventory.instance.GetItem(stringId)?.count ?? 0;

    // a started game whose start-up windows are closed
    private static void Boot()
    {
        GameBoot.Start();
        for (int i = 0; i < 5; i++)
        {
            Frames(2);
            if (Top<UIModalWindowContext>() == null)
            {
                return;
            }
            CloseTop();
        }
    }

    private static void CloseTop()
    {
        if (Top<BaseContext>() is UIRewardContext window)
        {
            window.OkButton();
        }
        else
        {
            Top<UIModalWindowContext>().OnOkClick();
        }
    }

    private static UIRewardContext Show(GameNotifyEvent gameEvent)
    {
        Queue(gameEvent);
        Frames(1);
        return Top<UIRewardContext>();
    }

    private static GameNotifyEvent LevelUp(int level)
    {
        var levelUp = new GameEvent_LevelUp();
        levelUp.Init(level);
        return levelUp;
    }

    private static GameNotifyEvent RankUp(int rankId)
    {
        var rankUp = new GameEvent_RankUp();
        rankUp.Init(DependencyInjector.Resolve<BaseModel>().GetById<RankSurvivalMetaGrom>(rankId));
        return rankUp;
    }

    private static GameNotifyEvent Chapter(int chapterId, bool higherstPriority)
    {
        var chapter = new GameEvent_ChapterComplete();
        chapter.Init(chapterId, 1, higherstPriority);
        return chapter;
    }

    private static GameNotifyEvent Chain(int completedStageId)
    {
        var chain = new GameEvent_ShowRaceChainWindow();
        chain.Init(completedStageId);
        return chain;
    }

    private static GameNotifyEvent VipEnd(int level)
    {
        var vipEnd = new GameEvent_VIPEnd();
        vipEnd.Init(level);
        return vipEnd;
    }

    [Fact]
    public void LevelUpGrantsItsRewardAndLeadsToItsCar()
    {
        Boot();
        int gold = money.totalGold, coins = money.totalMoney, boosters = Count("booster_rpm");
        DependencyInjector.Resolve<FuelService>().ChangeFuel(-1, false);
        var window = Show(LevelUp(2));
        Assert.Equal("2", window.levelText.text);
        Assert.Equal(4, window.rewardPanel.itemsViewer.items.Count);
        Assert.Equal(new[] { gold + 10, coins + 500, boosters + 2 }, new[] { money.totalGold, money.totalMoney, Count("booster_rpm") });
        Assert.True(window.fuelRestoredMessage.gameObject.activeSelf && window.garageButton.activeSelf);
        window.ToGarageButton();
        Assert.True(States.current is GarageGUIState);
        Assert.Equal(2, DynamicModels.DynamicModelManager.Get<DynamicModels.CarSelection>().currentCarId);

        // over the race results it waits for their animation and has no way to the garage
        States.Change<RaceRootState>();
        owner.Push<UIRaceResultsDetailed>();
        Assert.Null(Show(LevelUp(2)));
        Frames(12);
        Assert.False(Top<UIRewardContext>().garageButton.activeSelf);
    }

    [Fact]
    public void RewardWithoutItemsOnlyPaysAndOkClosesIt()
    {
        Boot();
        int coins = money.totalMoney;
        var window = Show(LevelUp(3));
        Assert.Single(window.rewardPanel.itemsViewer.items);
        Assert.Equal(coins + 800, money.totalMoney);
        bool gained = false;
        window.RewardGainedEvent += w => gained = true;
        window.OkButton();
        Frames(1);
        Assert.True(gained && window == null);
        Assert.Null(Show(LevelUp(5)));
    }

    [Fact]
    public void RankUpShowsOverTheRaceChain()
    {
        Boot();
        Assert.Null(Show(RankUp(2)));
        owner.Push<UIMapContext>();
        Queue(Chain(-1));
        Frames(3);
        Assert.Equal("Pro", Top<UIRewardContext>().rankText.text);
    }

    [Fact]
    public void ChapterRewardIsClaimedOnceAndItsBossCrossed()
    {
        Boot();
        var chapters = DependencyInjector.Resolve<Custom.ChapterManager>();
        int gold = money.totalGold;
        var window = Show(Chapter(5001, false));
        Assert.Equal("Chapter 2 is open now!", window.badgeSubtitle.text);
        Assert.True(window.garageButton.activeSelf);
        Assert.Equal(5002, chapters.GetLastUnlockedChapterId());
        chapters.ClaimRewardForChapterAndClose(5000, 5001);
        Assert.Equal(gold + 5, money.totalGold);

        var boss = window.GetComponent<RewardsAnimation>().bossAnimation;
        Frames(40);
        Assert.Equal("Characters/rival", boss.bossIcon.image.sprite.name);
        Assert.Equal(UIUtils.HexToColor("202229"), boss.bossIcon.image.color);
        Assert.Equal(1f, boss.cross.color.a);
    }

    [Fact]
    public void GameStoryRewardShowsTheCharacterAndItems()
    {
        Boot();
        var window = owner.Push<UIRewardContext>();
        window.LinkGameStoryReward(DependencyInjector.Resolve<BaseModel>().GetById<GameStoryReward>(1), 1);
        Assert.Equal("Characters/mechanic", window.GetComponent<RewardsAnimation>().bossAnimation.bossIcon.image.sprite.name);
        Assert.Equal(2, window.rewardPanel.itemsViewer.items.Count);
    }

    [Fact]
    public void RewardAnimationsEndLoopTheChevronAndSkip()
    {
        Boot();
        var animation = Show(LevelUp(2)).GetComponent<RewardsAnimation>();
        Assert.Equal(0f, animation.mainCanvasGroup.alpha);
        Frames(25);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { animation.mainCanvasGroup.alpha, animation.rewardListCanvasGroup.alpha, animation.badge.transform.localScale.x });
        var chevron = animation.chevron.transform;
        float originY = chevron.localPosition.y;
        int rises = 0;
        for (int i = 0; i < 50; i++)
        {
            bool wasUp = chevron.localPosition.y > originY + 1;
            Frames(1);
            rises += !wasUp && chevron.localPosition.y > originY + 1 ? 1 : 0;
        }
        Assert.True(rises >= 2);

        CloseTop();
        Queue(Chapter(5002, false));
        Frames(2);
        var skipped = Top<UIRewardContext>();
        skipped.OnSkipAnimations();
        var skippedAnimation = skipped.GetComponent<RewardsAnimation>();
        Frames(5);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { skippedAnimation.mainCanvasGroup.alpha, skippedAnimation.badge.color.a, skippedAnimation.bossAnimation.cross.color.a });
    }

    [Fact]
    public void CompletedFreeRacesAreCompensated()
    {
        Boot();
        Assert.False(GameEvent_CompenasateFreeRaces.IsNeedCompensate(1057001));
        var save = DependencyInjector.Resolve<SaveDataProxy>().Get<FreeRaceSaveData>();
        save.completedCheckpointIds.AddRange(new[] { 1, 2 });
        Assert.False(GameEvent_CompenasateFreeRaces.IsNeedCompensate(1060000));
        Assert.True(GameEvent_CompenasateFreeRaces.IsNeedCompensate(1057001));
        int gold = money.totalGold, coins = money.totalMoney, fuel = Count("fuel");
        Queue(new GameEvent_CompenasateFreeRaces());
        Frames(1);
        Assert.EndsWith("120 experience and 3 items.", Top<UIModalWindowContext>().message.text);
        Assert.Equal(new[] { gold + 2, coins + 250, fuel + 2, 120 }, new[] { money.totalGold, money.totalMoney, Count("fuel"), DependencyInjector.Resolve<PlayerManager>().experience });
    }

    [Fact]
    public void RaceChainOpensOnceButNotOverTheCampaignMap()
    {
        Boot();
        owner.Push<UIMapContext>();
        Queue(Chain(1));
        Queue(Chain(1));
        Frames(1);
        var chain = Top<UIRaceChainContext>();
        Assert.True(chain.IsAnimating() && chain.campaignId == 5000);
        Frames(15);
        Assert.False(chain.IsAnimating());
        owner.Push<UICampaignMapContext>();
        Queue(Chain(-1));
        Frames(2);
        Assert.Same(chain, owner.Get<UIRaceChainContext>());
    }

    [Fact]
    public void VipEndShowsTheEndedLevelUnlessItComesBack()
    {
        Boot();
        var vip = DependencyInjector.Resolve<VIPService>();
        vip.SetLevel(2);
        vip.SetLevel(0);
        Frames(1);
        Assert.Equal("Your Silver VIP status has ended.", Top<UIModalWindowContext>().message.text);
        CloseTop();
        vip.SetLevel(3);
        vip.SetLevel(1);
        vip.SetLevel(3);
        Frames(3);
        Assert.Null(owner.Get<UIModalWindowContext>());
    }

    [Fact]
    public void SpecialOffersOpenByConditionShowABannerAndGoWhenBought()
    {
        Boot();
        var offers = DependencyInjector.Resolve<SpecialOffersManager>();
        var actual = offers.offersSaveData.actualOffersIds;
        // 102 waits for its singleton category, 104 for level 10
        Assert.Equal(new[] { 101, 103, 3 }, actual);
        var starter = offers.GetStoreSpecialItems().Find(item => item.id == 101);
        Assert.True(starter.DoesTimerExist());
        Thread.Sleep(1100);
        Frames(1);
        var banner = Top<UISpecialOfferBannerContext>();
        Assert.Equal(new[] { "Starter Pack", "-60%" }, new[] { banner.nameText.text, banner.discountText.text });

        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.Raise(new PurchaseSuccessfulEvent(new PurchaseSuccessfulEvent.PurchaseInfo(starter)));
        Assert.Equal(new[] { 103, 3, 102 }, actual);
        Assert.False(offers.IsOfferAvailable(starter));
    }

    [Fact]
    public void EventsShowByPriority()
    {
        Boot();
        var order = new[] { Chapter(5002, true), LevelUp(3), VipEnd(1) };
        Queue(order[2]);
        Queue(order[1]);
        Queue(order[0]);
        foreach (var expected in order)
        {
            Frames(2);
            Assert.Same(expected, GameNotifyManager.instance.currentEvent);
            CloseTop();
        }
    }

    [Fact]
    public void QueuedEventsAreRestoredFromSave()
    {
        Boot();
        States.Change<RaceRootState>();
        foreach (var gameEvent in new[] { LevelUp(2), RankUp(1), VipEnd(2), Chapter(5001, false), Chain(1), new GameEvent_CompenasateFreeRaces() })
        {
            Queue(gameEvent);
        }
        var before = new HashSet<string>(Saved());
        Assert.Equal(6, before.Count);
        GameBoot.Restart();
        var after = new HashSet<string>(Saved()) { Describe(GameNotifyManager.instance.currentEvent.GetSaveData()) };
        Assert.Subset(after, before);
    }

    private static List<string> Saved() => DependencyInjector.Resolve<SaveDataProxy>().Get<GameNotifyQueueSaveData>().events.ConvertAll(Describe);

    private static string Describe(GameEventSaveData data) => data.type + ":" + data.intData1 + ":" + data.intData2;
}
