/*
 * Tests the upgrade flow for car 1: the per-level states (locked, unlocked, in process, processed,
 * collected, installed), the mechanics that limit parallel work, and the panels and modals used to
 * buy, skip, buy parts and install. Boot sets exact coin, gold and level-3 turbo part balances by
 * adding each difference, so every test starts from known numbers whatever the start granted. Time
 * passes either through 0.02-second frames or by moving the turbo level 1 timer start back.
 * GameBoot.Restart checks that saved state comes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DB.Meta;
using DI;
using DynamicModels;
using DynamicModels.Details;
using MivatroDatabase;
using TMPro;
using UI.SmallComponents;
using UnityEngine;
using UnityEngine.UI;
using Utils.CustomEvents;
using Xunit;
using static DB.Meta.CarUpgradeState;
using static DB.Meta.UpgradeName;

public class UpgradeTests
{
    private static UpgradeService up => UpgradeService.instance;
    private static ContextOwner owner => DependencyInjector.Resolve<ContextOwner>();
    private static MoneyManager cash => MoneyManager.instance;

    // the starting container is random: close what shows, set money and level-3 parts
    private static void Boot(int money, int gold, int turboParts)
    {
        StartAndClose();
        // Adding the difference works in both directions: with 700 coins and a target of 100, it
        // adds -600.
        cash.AddMoney(money - cash.totalMoney);
        cash.AddGold(gold - cash.totalGold);
        // Spending the current count empties the parts, so exactly turboParts remain afterwards.
        Inventory.instance.Spend("car_part_turbo_3", Parts());
        Inventory.instance.Add(InventoryUtils.Create("car_part_turbo_3", turboParts));
    }

    private static void StartAndClose()
    {
        GameBoot.Start();
        // Up to five shown notify events are backed out of, two frames apart.
        for (int i = 0; i < 5 && GameNotifyManager.instance.currentEvent != null; i++)
        {
            owner.Back();
            Frames(2);
        }
    }

    /// <summary>
    /// Each frame is run with a 0.02 step, so Frames(60) covers 1.2 seconds.
    /// </summary>
    private static void Frames(int count) => PlayerLoop.RunFrames(count, 0.02f);

    private static int Parts() => Inventory.instance.GetCount("car_part_turbo_3");

    // levels 1 and 2 need no parts; level 3 opens when they are installed
    private static void InstallTurboLevels1And2()
    {
        for (int level = 1; level <= 2; level++)
        {
            // A one-second duration plus forced delivery moves each level to Processed without
            // waiting.
            up.SetUpgradeInProcess(1, Turbo, level, 1);
            up.ForceDeliveryUpgrade(1, Turbo, level);
            up.SetUpgradeInstalled(1, Turbo, level);
        }
    }

    /// <summary>
    /// Instantiates the prefab under UI/ named after the type, for example UI/UpgradeStatePanel.
    /// </summary>
    private static T Create<T>() where T : Component => UnityEngine.Object.Instantiate(Resources.Load<T>("UI/" + typeof(T).Name));

    private static UpgradeStatePanel Panel(UpgradeName type = Turbo, int level = 1)
    {
        var panel = Create<UpgradeStatePanel>();
        // One text is added to each list before Link; the tests read the parts and cost texts at
        // index 0.
        panel.partsTexts.Add(new GameObject("t").AddComponent<TextMeshProUGUI>());
        panel.costTexts.Add(new GameObject("t").AddComponent<TextMeshProUGUI>());
        panel.Link(owner, 1, type, level);
        return panel;
    }

    // timers run on the wall clock: move a started one back
    private static void Pass(int seconds) => TimeTracker.instance.ShiftTimerStart("upgrade_1_Turbo_1", -seconds);

    [Fact]
    public void StatesFollowTheTimerAndSurviveRestart()
    {
        Boot(0, 0, 0);
        Assert.Equal(Unlocked, up.GetUpgradeState(1, Turbo, 1));
        Assert.Equal(Locked, up.GetUpgradeState(1, Turbo, 2));
        Assert.True(up.SetUpgradeInProcess(1, Turbo, 1, 600));
        GameBoot.Restart();
        Assert.True(up.HasUpgradeInProcess(1, Turbo, 1));
        // The remaining time after restart may be up to two seconds short of 600, allowing for
        // time spent booting.
        Assert.InRange(up.GetSetupTimer(1, Turbo, 1), 598, 600);

        // Moving the start back 600 seconds expires the timer, and one frame lets the state become
        // Processed.
        Pass(600);
        Frames(1);
        Assert.True(up.IsUpgradeState(1, Turbo, 1, Processed));
        up.SetUpgradeInstalled(1, Turbo, 1);
        GameBoot.Restart();
        Assert.Equal(Installed, up.GetUpgradeState(1, Turbo, 1));
        Assert.Equal(Unlocked, up.GetUpgradeState(1, Turbo, 2));
        // With turbo level 1 installed, level 2 unlocks and car 1 reads 330 horsepower and a
        // rating of 320.
        Assert.Equal(330, up.GetCarSpecs(new PlayerCar(1)).horsePower);
        Assert.Equal(320, up.GetOveralCarRating(1));
    }

    [Fact]
    public void NewPlayerUpgradesWithWhatTheGameGave()
    {
        StartAndClose();
        int money = cash.totalMoney;
        var levelUp = new GameEvent_LevelUp();
        levelUp.Init(2);
        GameNotifyManager.instance.AddGameEvent(levelUp);
        Frames(1);
        owner.Get<UIRewardContext>().OkButton();
        // The level-2 reward pays 500 coins, which is exactly the turbo level 1 price, so buying
        // returns coins to the pre-reward amount.
        Assert.Equal(money + 500, cash.totalMoney);

        var panel = Panel();
        Assert.True(panel.stateBuy.activeSelf);
        // Level 1 needs no parts, so the parts text stays empty.
        Assert.Equal("", panel.partsTexts[0].text);
        panel.OnBuyClick();
        Assert.True(panel.stateInProcess.gameObject.activeSelf);
        Assert.Equal(money, cash.totalMoney);
        up.ForceDeliveryUpgrade(1, Turbo, 1);
        panel.OnInstallClick();
        Assert.True(up.IsUpgradeState(1, Turbo, 1, Installed));
    }

    [Fact]
    public void PanelBuysWithPartsAndMoneyThenInstalls()
    {
        Boot(1600, 0, 4);
        InstallTurboLevels1And2();
        var panel = Panel(Turbo, 3);
        Assert.True(panel.stateBuy.activeSelf);
        // Four of four level-3 parts are held and the cost reads 1,500, so 1600 coins leave 100
        // after buying.
        Assert.Equal("4/4", panel.partsTexts[0].text);
        Assert.Equal("1,500", panel.costTexts[0].text);
        panel.OnBuyClick();
        Assert.True(panel.stateInProcess.gameObject.activeSelf);
        // Level 3 runs for one hour.
        Assert.Equal("1:00:00", panel.stateInProcess.timerText.text);
        Assert.Equal(100, cash.totalMoney);
        Assert.Equal(0, Parts());

        up.ForceDeliveryUpgrade(1, Turbo, 3);
        Assert.True(panel.stateProcessed.activeSelf);
        panel.OnInstallClick();
        Assert.True(panel.stateInstalled.activeSelf);
        Assert.True(up.IsUpgradeState(1, Turbo, 3, Installed));
    }

    [Fact]
    public void NoFreeMechanicUntilOneIsBought()
    {
        Boot(1000, 0, 0);
        up.SetUpgradeInProcess(1, Ecu, 1, 300);
        // Buying the turbo while the ECU holds a mechanic opens the no-free-mechanic panel and
        // charges nothing.
        Panel().OnBuyClick();
        Assert.NotNull(owner.Get<UINoFreeMechanicsPanelContext>());
        Assert.Equal(1000, cash.totalMoney);
        Assert.Equal(Unlocked, up.GetUpgradeState(1, Turbo, 1));

        // A purchase of store item 3 grants mechanic 2, which is still owned after restart.
        var mechanic = new PurchaseSuccessfulEvent.PurchaseInfo(new StoreItemMetaMivatro { id = 3 });
        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.Raise(new PurchaseSuccessfulEvent(mechanic));
        GameBoot.Restart();
        Assert.True(up.IsMechanicOwned(2));
        Assert.True(up.HasFreeMechanics());
    }

    [Fact]
    public void CollectedUpgradeWaitsForAMechanicThenStarts()
    {
        Boot(1000, 0, 0);
        // Writes a Collected node straight into the save to model an upgrade that is waiting for a
        // mechanic.
        DependencyInjector.Resolve<SaveData.SaveDataProxy>().Get<SaveData.UpgradesSaveData>().upgrades
            .Add(new SaveData.UpgradesSaveData.Node { carId = 1, type = Turbo, level = 1, state = Collected });
        up.SetUpgradeInProcess(1, Ecu, 1, 300);
        var panel = Panel();
        Assert.Equal(Collected, up.GetUpgradeState(1, Turbo, 1));
        // While the ECU holds the mechanic, the panel shows neither the buy state nor the
        // in-process state.
        Assert.False(panel.stateBuy.activeSelf || panel.stateInProcess.gameObject.activeSelf);

        up.ForceDeliveryUpgrade(1, Ecu, 1);
        // After the ECU is delivered and the panel relinks, the turbo reads InProcess.
        panel.Link(owner, 1, Turbo, 1);
        Assert.Equal(InProcess, up.GetUpgradeState(1, Turbo, 1));
        Assert.True(panel.stateInProcess.gameObject.activeSelf);
    }

    [Fact]
    public void NotEnoughMoneyOpensTheShop()
    {
        Boot(100, 0, 0);
        var panel = Panel();
        Assert.True(panel.stateNoMoney.activeSelf);
        panel.OnBuyClick();
        // A 500-coin price with 100 held gives 400 missing.
        Assert.Equal("You need 400 more coins to start this upgrade.", owner.Get<UIModalWindowContext>().message.text);
        panel.OnBuyNoMoneyClick();
        // The shop opens on the soft-currency tab with the upgrade-buying reason, and adding the
        // 400 coins flips the panel back to buy.
        Assert.Equal(StoreItemType.Soft, owner.Get<UIShopContext>().tab);
        Assert.Equal(UIShopContext.ShopEnteredReasonType.UpgradeBuying, owner.Get<UIShopContext>().reason);
        cash.AddMoney(400);
        Assert.True(panel.stateBuy.activeSelf);
    }

    [Fact]
    public void MissingPartsFromHalfAreBoughtForGold()
    {
        Boot(2000, 20, 1);
        InstallTurboLevels1And2();
        var panel = Panel(Turbo, 3);
        // One part of four shows the no-parts state, and clicking it opens the Car parts notice
        // instead of the gold offer.
        Assert.True(panel.stateNoParts.activeSelf);
        panel.OnBuyPartsClick();
        Assert.Equal("Car parts", owner.Get<UIModalWindowContext>().title.text);

        Inventory.instance.AddItems(new List<InventoryItem> { InventoryUtils.Create("car_part_turbo_3", 1) });
        // With two of four parts, the panel offers to buy the rest.
        Assert.True(panel.stateBuyParts.activeSelf);
        panel.OnBuyPartsClick();
        var modal = owner.Get<UIModalBuyForCashContext>();
        Assert.Equal("12", modal.cost.text);
        Assert.Equal("Buy the 2 missing parts for gold?", modal.message.text);
        modal.OnOkClick();
        // Two missing parts cost 12 gold: 20 minus 12 leaves 8, and the restored count of 4
        // survives restart.
        Assert.Equal(8, cash.totalGold);
        Assert.Equal(4, Parts());
        Assert.True(panel.stateBuy.activeSelf);
        GameBoot.Restart();
        Assert.Equal(4, Parts());
    }

    [Fact]
    public void SkipCostFollowsTimeGoldDeliversAdCuts()
    {
        Boot(1000, 30, 0);
        var panel = Panel();
        panel.OnBuyClick();
        panel.OnSkipProcessClick();
        var modal = owner.Get<UIUpgradeSkipModal>();
        // Fresh level-1 turbo: the gold skip costs 20 and the ad skips 30 minutes.
        Assert.Equal("20", modal.skipGoldCost.text);
        Assert.Equal("Skip 30 min", modal.skipWithAdCaption.text);
        Assert.False(modal.vipBonusText.gameObject.activeSelf);
        // VIP level 1 makes the bonus text appear after one frame.
        DependencyInjector.Resolve<VIPService>().SetLevel(1);
        Frames(1);
        Assert.True(modal.vipBonusText.gameObject.activeSelf);
        Assert.Equal("Bronze bonus", modal.vipBonusText.text);
        Pass(61);
        Frames(60);
        // About 62 seconds later, 61 shifted plus 60 frames, the gold cost falls to 18 and the
        // timer reads 8:5x.
        Assert.Equal("18", modal.skipGoldCost.text);
        Assert.StartsWith("8:5", modal.timer.text);

        // Left with 10 gold, skipping opens the shop on top with the skip-delivery reason.
        cash.SubGold(20);
        modal.OnSkipWithGoldButton();
        Assert.Equal(UIShopContext.ShopEnteredReasonType.UpgradeSkipDelivery, owner.Get<UIShopContext>().reason);
        Assert.Same(owner.Get<UIShopContext>(), owner.GetTopContextItem(false));
        cash.AddGold(20);
        modal.OnSkipWithGoldButton();
        // Back at 30 gold, the 18-gold skip leaves 12, delivers the upgrade and destroys the modal
        // a frame later.
        Assert.Equal(12, cash.totalGold);
        Assert.True(up.IsUpgradeState(1, Turbo, 1, Processed));
        Frames(1);
        Assert.True(modal == null);

        up.SetUpgradeInstalled(1, Turbo, 1);
        up.SetUpgradeInProcess(1, Ecu, 1, 300);
        Panel(Ecu).OnSkipProcessClick();
        // Skipping with an ad delivers the ECU and closes the modal after one frame.
        owner.Get<UIUpgradeSkipModal>().OnSkipWithADButton();
        Frames(1);
        Assert.True(up.IsUpgradeState(1, Ecu, 1, Processed));
        Assert.Null(owner.Get<UIUpgradeSkipModal>());
    }

    [Fact]
    public void InfoBarsShowSpecsAndAddition()
    {
        Boot(0, 0, 0);
        var info = Create<UpgradeInfoPanel>();
        var specs = up.GetCarSpecs(new PlayerCar(1));
        specs.horsePower += 30;
        specs.accel100 -= 0.2f;
        // Miles per hour is switched on only during Set, yet the speed bar still reads mph
        // afterwards, so the unit is taken when Set runs.
        UserSettings.isSpeedMph = true;
        info.Set(up.GetUpgradeByLevel<IUpgrade>(Turbo, 1, 1).baseUpgradeData, specs, false);
        UserSettings.isSpeedMph = false;
        Frames(25);
        // After 25 frames the bars show the +20 rating and the +30 horsepower. The 0.2-second cut
        // in acceleration flips the add sign to scale y -1.
        Assert.Equal("300 ", info.ratingBar.valueText.text);
        Assert.Equal("20", info.ratingBar.addText.text);
        Assert.Equal("137 mph", info.speedBar.valueText.text);
        Assert.Equal("30", info.powerBar.addText.text);
        Assert.Equal(-1, info.accelerationBar.addSign.transform.localScale.y);
    }

    [Fact]
    public void WorkshopShowsOnce()
    {
        Boot(0, 0, 0);
        foreach (var type in new[] { Turbo, Ecu })
        {
            up.SetUpgradeInProcess(1, type, 1, 600);
            up.ForceDeliveryUpgrade(1, type, 1);
        }
        // Two deliveries open the workshop once, tied to an UpgradeComplete event.
        Frames(2);
        var workshop = owner.Get<UIMechanicsWorkshopContext>();
        Assert.Equal("Your upgrades are ready to install!", workshop.status.text);
        Assert.IsType<GameEvent_UpgradeComplete>(GameNotifyManager.instance.currentEvent);

        up.SetUpgradeInProcess(1, Exhaust, 1, 600);
        up.ForceDeliveryUpgrade(1, Exhaust, 1);
        // A third delivery while the workshop is open brings no second workshop or event after
        // Back.
        workshop.Back();
        Frames(3);
        Assert.Null(owner.Get<UIMechanicsWorkshopContext>());
        Assert.Null(GameNotifyManager.instance.currentEvent);
    }

    [Fact]
    public void IconsAndSoundFollowTheType()
    {
        Boot(0, 0, 0);
        var image = Create<UpgradeImage>();
        image.sprites = new[] { Resources.Load<Sprite>("Icons/turbo"), Resources.Load<Sprite>("Icons/ecu") };
        image.backgroundSprites = new[] { Resources.Load<Sprite>("Icons/level1") };
        image.Set(Ecu, 1);
        // Level 1 takes the first background sprite, and the ECU icon is the sprites entry at
        // index 1.
        Assert.Equal("Icons/level1", image.backgroundImage.sprite.name);
        Assert.Contains(image.GetComponentsInChildren<Image>(), item => item.sprite != null && item.sprite.name == "Icons/ecu");
        var typeArray = Create<InactiveUpgradeTypeSpriteArray>();
        typeArray.sprites = image.sprites;
        typeArray.SetUpgradeTypeImage(Turbo, true);
        // Passing true colors the type image with activeColor.
        Assert.Equal(typeArray.activeColor, typeArray.GetComponentInChildren<Image>().color);

        Create<UpgradeInstalledSoundPlayer>().ecuClip = Resources.Load<AudioClip>("Sounds/ecu_installed");
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        up.SetUpgradeInProcess(1, Ecu, 1, 300);
        up.ForceDeliveryUpgrade(1, Ecu, 1);
        up.SetUpgradeInstalled(1, Ecu, 1);
        // Console output is restored before the assert, so a failing assert does not leave later
        // logs captured.
        Console.SetOut(console);
        Assert.Contains("[Sound] PlayUI Sounds/ecu_installed", log.ToString());
    }
}
