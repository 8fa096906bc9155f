/*
 * Exercises the reward and notification flow end to end. Each test boots the game, dismisses the
 * windows shown at start, queues notify events through GameNotifyManager and advances the player
 * loop a few frames. It then reads the topmost UI context together with the money, inventory and
 * save data. The factory helpers build one event object per call, so tests can compare event
 * identity and order against GameNotifyManager.currentEvent. A null from Show or Top is itself a
 * result: the expected window is not on top at that moment.
 */
using System.Collections.Generic;
using System.Threading;
using DB;
using DB.Meta;
using DB.Meta.Extensions;
using DynamicModels;
using SaveData;
using UI.Context;
using UI.Context.Finish.Animations;
using UnityEngine;
using Utils.CustomEvents;
using Xunit;
using static DI.DependencyInjector;

public class RewardsTests
{
    /// <summary>
    /// Resolved again on every access, so no instance is held across GameBoot.Restart calls.
    /// </summary>
    private static ContextOwner owner => Resolve<ContextOwner>();
    private static MoneyManager money => MoneyManager.instance;

    /// <summary>
    /// The as-cast returns null instead of throwing when the top context has another type, and
    /// several asserts rely on that null.
    /// </summary>
    private static T Top<T>() where T : BaseContext => owner.GetTopContextItem(false) as T;

    /// <summary>
    /// Each of the count frames is run with a 0.1 step, so Frames(25) covers 2.5 seconds of
    /// animation and Frames(12) covers 1.2 seconds.
    /// </summary>
    private static void Frames(int count) => PlayerLoop.RunFrames(count, 0.1f);

    private static void Queue(GameNotifyEvent gameEvent) => GameNotifyManager.instance.AddGameEvent(gameEvent);

    /// <summary>
    /// A missing item counts as zero, so a baseline read before the first grant still adds up.
    /// </summary>
    private static int Count(string stringId) => Inventory.instance.GetItem(stringId)?.count ?? 0;

    private static void Boot()
    {
        GameBoot.Start();
        Frames(2);
        // At most five windows are closed, two frames apart, so a window that keeps reopening
        // cannot stall Boot.
        for (int i = 0; i < 5 && Top<UIModalWindowContext>() != null; i++)
        {
            CloseTop();
            Frames(2);
        }
    }

    private static void CloseTop()
    {
        // Reward windows close through OkButton; any other top context is clicked as a
        // UIModalWindowContext.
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
        // One frame is enough for a free queue to show the event; when another context stays on
        // top this returns null.
        return Top<UIRewardContext>();
    }

    private static GameNotifyEvent LevelUp(int level)
    {
        var e = new GameEvent_LevelUp();
        e.Init(level);
        return e;
    }

    private static GameNotifyEvent RankUp(int rankId)
    {
        var e = new GameEvent_RankUp();
        e.Init(Resolve<BaseModel>().GetById<RankSurvivalMetaGrom>(rankId));
        return e;
    }

    private static GameNotifyEvent Chapter(int chapterId, bool highestPriority)
    {
        var e = new GameEvent_ChapterComplete();
        e.Init(chapterId, 1, highestPriority);
        return e;
    }

    private static GameNotifyEvent Chain(int completedStageId)
    {
        var e = new GameEvent_ShowRaceChainWindow();
        e.Init(completedStageId);
        return e;
    }

    private static GameNotifyEvent VipEnd(int level)
    {
        var e = new GameEvent_VIPEnd();
        e.Init(level);
        return e;
    }

    [Fact]
    public void LevelUpGrantsItsRewardAndCar()
    {
        Boot();
        int gold = money.totalGold, coins = money.totalMoney, boosters = Count("booster_rpm");
        // Drains fuel so the level-up can be seen refilling it through isFuelFull and the
        // restored-fuel message.
        Resolve<FuelService>().ChangeFuel(-1, false);
        var window = Show(LevelUp(2));
        Assert.Equal("2", window.levelText.text);
        Assert.Equal(4, window.rewardPanel.itemsViewer.items.Count);
        // Level 2 adds 10 gold, 500 coins and 2 rpm boosters to the counts read after boot.
        Assert.Equal(new[] { gold + 10, coins + 500, boosters + 2 }, new[] { money.totalGold, money.totalMoney, Count("booster_rpm") });
        Assert.True(window.fuelRestoredMessage.gameObject.activeSelf && window.garageButton.activeSelf && Resolve<FuelService>().isFuelFull);
        window.ToGarageButton();
        Assert.True(States.current is GarageGUIState && DynamicModelManager.Get<CarSelection>().currentCarId == 2);

        // During a race with the detailed results pushed, the level-up does not show in the first
        // frame. After 12 more frames it appears, but without the garage button.
        States.Change<RaceRootState>();
        owner.Push<UIRaceResultsDetailed>();
        Assert.Null(Show(LevelUp(2)));
        Frames(12);
        Assert.False(Top<UIRewardContext>().garageButton.activeSelf);
    }

    [Fact]
    public void RewardWithoutItemsAndOk()
    {
        Boot();
        int coins = money.totalMoney;
        var window = Show(LevelUp(3));
        // Level 3 shows a single item entry and pays 800 coins once OK is pressed.
        Assert.Single(window.rewardPanel.itemsViewer.items);
        bool gained = false;
        window.RewardGainedEvent += w => gained = true;
        window.OkButton();
        Frames(1);
        // Unity's overloaded == makes a destroyed window equal null, which is how the close is
        // detected one frame after OK.
        Assert.True(gained && window == null && money.totalMoney == coins + 800);
    }

    [Fact]
    public void RankUpShowsOverTheRaceChain()
    {
        Boot();
        // The rank-up does not reach the top in its first frame. Once a race-chain event is queued
        // behind it, the rank window ends up on top within three frames.
        Assert.Null(Show(RankUp(2)));
        Queue(Chain(-1));
        Frames(3);
        Assert.Equal("Pro", Top<UIRewardContext>().rankText.text);
    }

    [Fact]
    public void ChapterRewardOnceAndItsBoss()
    {
        Boot();
        var chapters = Resolve<Custom.ChapterManager>();
        int gold = money.totalGold;
        var window = Show(Chapter(5001, false));
        // Completing chapter 5001 unlocks chapter 5002, shown as chapter 2 in the subtitle.
        Assert.Equal("Chapter 2 is open now!", window.badgeSubtitle.text);
        Assert.True(window.garageButton.activeSelf && chapters.GetLastUnlockedChapterId() == 5002);
        chapters.ClaimRewardForChapterAndClose(5000, 5001);
        Assert.Equal(gold + 5, money.totalGold);

        var boss = window.GetComponent<RewardsAnimation>().bossAnimation;
        // Forty frames (4 seconds) let the boss animation set the rival sprite and its tint.
        Frames(40);
        Assert.Equal("Characters/rival", boss.bossIcon.image.sprite.name);
        Assert.Equal(UIUtils.HexToColor("202229"), boss.bossIcon.image.color);
    }

    [Fact]
    public void GameStoryRewardAvatar()
    {
        Boot();
        var window = owner.Push<UIRewardContext>();
        // The reward is linked directly on a pushed window, with no notify event, and story reward
        // 1 still fills the boss icon.
        window.LinkGameStoryReward(Resolve<BaseModel>().GetById<GameStoryReward>(1), 1);
        Assert.Equal("Characters/mechanic", window.GetComponent<RewardsAnimation>().bossAnimation.bossIcon.image.sprite.name);
    }

    [Fact]
    public void RewardAnimationsEndLoopAndSkip()
    {
        Boot();
        // Edits the loaded prefab, so the next reward window's chevron starts at y 40, the origin
        // used by the bob check below.
        Resources.Load<UIRewardContext>("UI/UIRewardContext").GetComponent<RewardsAnimation>().chevron.transform.localPosition = new Vector3(0, 40, 0);
        var animation = Show(LevelUp(2)).GetComponent<RewardsAnimation>();
        Assert.Equal(0f, animation.mainCanvasGroup.alpha);
        Frames(25);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { animation.mainCanvasGroup.alpha, animation.rewardListCanvasGroup.alpha, animation.badge.transform.localScale.x });
        var chevron = animation.chevron.transform;
        float originY = 40f;
        string heights = "";
        // Frames advance after each sample. A frame scores ^ when the chevron sits more than 1
        // above 40 and _ otherwise. "__^^__^^" splits on "_^" into three pieces, so more than two
        // pieces means it rose from rest at least twice, which proves the loop.
        for (int i = 0; i < 50; i++, Frames(1))
        {
            heights += chevron.localPosition.y > originY + 1 ? "^" : "_";
        }
        Assert.True(heights.Split("_^").Length > 2);

        CloseTop();
        Queue(Chapter(5002, false));
        Frames(2);
        var window = Top<UIRewardContext>();
        // Skipping just after the chapter window appears brings the canvas, badge and boss cross
        // to full alpha within five frames.
        window.OnSkipAnimations();
        animation = window.GetComponent<RewardsAnimation>();
        Frames(5);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { animation.mainCanvasGroup.alpha, animation.badge.color.a, animation.bossAnimation.cross.color.a });
    }

    [Fact]
    public void FreeRacesCompensation()
    {
        Boot();
        // With no completed checkpoints the check is false; two saved checkpoint ids make it true.
        Assert.False(GameEvent_CompenasateFreeRaces.IsNeedCompensate(1057001));
        var freeRaces = Resolve<SaveDataProxy>().Get<FreeRaceSaveData>();
        freeRaces.completedCheckpointIds.AddRange(new[] { 1, 2 });
        freeRaces.Save();
        Assert.True(GameEvent_CompenasateFreeRaces.IsNeedCompensate(1057001));
        int gold = money.totalGold, coins = money.totalMoney, fuel = Count("fuel");
        Queue(new GameEvent_CompenasateFreeRaces());
        Frames(1);
        // The notice ends with the experience and item totals, and the grant adds 2 gold, 250
        // coins and 2 fuel.
        Assert.EndsWith("120 experience and 3 items.", Top<UIModalWindowContext>().message.text);
        Assert.Equal(new[] { gold + 2, coins + 250, fuel + 2 }, new[] { money.totalGold, money.totalMoney, Count("fuel") });

        // paid once: the compensated checkpoints are gone from the save
        CloseTop();
        GameBoot.Restart();
        Queue(new GameEvent_CompenasateFreeRaces());
        Frames(2);
        // After restart a new compensation event opens no window, and gold is still only 2 above
        // the baseline.
        Assert.Null(owner.Get<UIModalWindowContext>());
        Assert.Equal(gold + 2, money.totalGold);
    }

    [Fact]
    public void RaceChainOnceNotOverCampaignMap()
    {
        Boot();
        // The same completed stage is queued twice, yet a single animating window shows and
        // records campaign 5000 as the last one.
        Queue(Chain(1));
        Queue(Chain(1));
        Frames(1);
        var chain = Top<UIRaceChainContext>();
        Assert.True(chain.IsAnimating() && RaceContextData.lastCampaignId == 5000);
        Frames(15);
        Assert.False(chain.IsAnimating());
        // With the campaign map pushed, a further chain event leaves the existing chain window as
        // the only one.
        owner.Push<UICampaignMapContext>();
        Queue(Chain(-1));
        Frames(2);
        Assert.Same(chain, owner.Get<UIRaceChainContext>());
    }

    [Fact]
    public void VipEndUnlessLevelComesBack()
    {
        Boot();
        var vip = Resolve<VIPService>();
        // Dropping from level 2 to 0 queues an end notice that names the level-2 status.
        vip.SetLevel(2);
        vip.SetLevel(0);
        Frames(1);
        Assert.Equal("Your Silver VIP status has ended.", Top<UIModalWindowContext>().message.text);
        CloseTop();
        // Falling from 3 to 1 and returning to 3 before any frame runs leaves no notice once three
        // frames pass.
        vip.SetLevel(3);
        vip.SetLevel(1);
        vip.SetLevel(3);
        Frames(3);
        Assert.Null(owner.Get<UIModalWindowContext>());
    }

    [Fact]
    public void SpecialOffersBannerAndPurchase()
    {
        Boot();
        var offers = Resolve<SpecialOffersManager>();
        var actual = offers.offersSaveData.actualOffersIds;
        // After boot the actual offers are 101, 103 and 3, in that order.
        Assert.Equal(new[] { 101, 103, 3 }, actual);
        var starter = offers.GetStoreSpecialItems().Find(item => item.id == 101);
        // The banner is checked only after more than a second of wall-clock time and one frame
        // have passed.
        Thread.Sleep(1100);
        Frames(1);
        var banner = Top<UISpecialOfferBannerContext>();
        Assert.Equal(new[] { "Starter Pack", "-60%" }, new[] { banner.nameText.text, banner.discountText.text });
        // A timer set to zero makes the starter offer unavailable.
        TimeTracker.instance.SetupTimer(starter.GetTimerName(), 0);
        Assert.False(offers.IsOfferAvailable(starter));

        // A successful purchase removes 101 from the list and appends 102, keeping the other ids
        // in order.
        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.Raise(new PurchaseSuccessfulEvent(new PurchaseSuccessfulEvent.PurchaseInfo(starter)));
        Assert.Equal(new[] { 103, 3, 102 }, actual);
        Assert.False(offers.IsOfferAvailable(starter));

        // an owned car and an owned mechanic close their offers
        CarServiceManager.AddOwnedCar(2);
        Resolve<SaveDataProxy>().Get<UpgradesSaveData>().ownedMechanics.Add(2);
        Assert.False(offers.IsOfferAvailable(offers.GetStoreSpecialItems().Find(item => item.id == 103)));
        Assert.False(offers.IsOfferAvailable(offers.GetStoreSpecialItems().Find(item => item.id == 3)));
    }

    [Fact]
    public void EventsShowByPriority()
    {
        Boot();
        // The events are queued in reverse of this array. They must still come out chapter
        // (highest priority), then level-up, then VIP end, each closed before the next one is
        // awaited.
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
    public void EventsRestoredFromSave()
    {
        Boot();
        // No frame runs between queuing and reading, so all six events sit in the saved queue.
        States.Change<RaceRootState>();
        new List<GameNotifyEvent> { LevelUp(2), RankUp(1), VipEnd(2), Chapter(5001, false), Chain(1), new GameEvent_CompenasateFreeRaces() }.ForEach(Queue);
        var before = new HashSet<string>(Saved());
        Assert.Equal(6, before.Count);
        GameBoot.Restart();
        // After restart one event may already be current and gone from the saved list, so its data
        // is added back. Assert.Subset then checks that every event saved before is found again.
        var after = new HashSet<string>(Saved()) { Describe(GameNotifyManager.instance.currentEvent.GetSaveData()) };
        Assert.Subset(after, before);
    }

    private static List<string> Saved() => Resolve<SaveDataProxy>().Get<GameNotifyQueueSaveData>().events.ConvertAll(Describe);

    /// <summary>
    /// Only the type and the two int fields form the key, so events that match on these collapse
    /// into one set entry.
    /// </summary>
    private static string Describe(GameEventSaveData data) => data.type + ":" + data.intData1 + ":" + data.intData2;
}
