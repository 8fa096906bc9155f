/*
 * Checks what a start registers and the behaviour of the ContextOwner screen stack, the modal
 * window, the game event queue and state changes. The nested test screens count their OnActivate
 * and OnDeactivate calls, so the tests can see how often the owner called each one.
 * StartAndCloseAll clears whatever the start itself pushed before a test builds its own stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DI;
using SaveData;
using UnityEngine;
using Utils.CustomEvents;
using Xunit;

public class CoreScreensTests
{
    /// <summary>
    /// The counters rise only through the overrides below, so they equal the number of calls the
    /// owner made.
    /// </summary>
    public abstract class TestScreen : BaseContext
    {
        public int activations;
        public int deactivations;

        public override void OnActivate() { activations++; }
        public override void OnDeactivate() { deactivations++; }
    }

    public class ScreenA : TestScreen
    {
        /// <summary>
        /// Refusing to go back is what keeps ScreenA on top when owner.Back is called later on.
        /// </summary>
        public override bool IsBlockingGoingBack(bool isPhysicalKey) { return true; }
    }

    public class ScreenB : TestScreen { }

    public class ScreenC : TestScreen { }

    private static ContextOwner Owner()
    {
        return DependencyInjector.Resolve<ContextOwner>();
    }

    // a start, with whatever the start itself showed closed
    private static ContextOwner StartAndCloseAll()
    {
        GameBoot.Start();
        // Items are taken from the top until none is left. Two frames after each Back let that
        // removal complete before the next top item is read.
        for (var top = Owner().GetTopContextItem(true); top != null; top = Owner().GetTopContextItem(true))
        {
            top.Back();
            PlayerLoop.RunFrames(2, 0.02f);
        }
        Assert.Null(GameNotifyManager.instance.currentEvent);
        return Owner();
    }

    private static List<GameEventSaveData> SavedQueue()
    {
        return DependencyInjector.Resolve<SaveDataProxy>().Get<GameNotifyQueueSaveData>().events;
    }

    [Fact]
    public void Start_RegistersServicesAndEntersWorldMap()
    {
        GameBoot.Start();

        var types = new[] { typeof(SaveDataProxy), typeof(PelvaLixAnalyticsEventHandler), typeof(MoneyManager), typeof(FuelService), typeof(VIPService),
            typeof(FreeRaceManager), typeof(PlayerManager), typeof(Custom.ChapterManager), typeof(GameManager), typeof(Ads.AdsManager),
            typeof(DB.XMLDictionariesManager), typeof(MivatroDatabase.MivatroDictionariesManager), typeof(DB.BaseModel), typeof(TimeTracker),
            typeof(UpgradeService), typeof(GameNotifyManager), typeof(InventoryItemIcons), typeof(InventoryPools), typeof(Inventory),
            typeof(SpecialOffersManager), typeof(TrackBuilder), typeof(ContextOwner) };
        // Resolve is generic, so reflection builds Resolve<T> for each listed type. The type name
        // is used as the failure message.
        var resolve = typeof(DependencyInjector).GetMethod("Resolve");
        foreach (var type in types)
        {
            Assert.True(resolve.MakeGenericMethod(type).Invoke(null, null) != null, type.Name);
        }
        // Each singleton's instance property must be the same object the injector hands out.
        Assert.Same(MoneyManager.instance, DependencyInjector.Resolve<MoneyManager>());
        Assert.Same(UpgradeService.instance, DependencyInjector.Resolve<UpgradeService>());
        Assert.Same(GameNotifyManager.instance, DependencyInjector.Resolve<GameNotifyManager>());
        Assert.Same(RootCanvas.instance.canvas, Owner().canvas);
        Assert.IsType<WorldMapState>(States.current);
        Assert.NotNull(Owner().Get<UI.Context.UIMapContext>());
    }

    [Fact]
    public void Screens_StackPushesHidesReactivatesAndRemoves()
    {
        var owner = StartAndCloseAll();

        var a = owner.Push<ScreenA>();
        var b = owner.Push<ScreenB>();
        Assert.Same(owner.canvas.transform, a.transform.parent);
        Assert.Equal(1, a.activations);
        Assert.Same(b, owner.GetTopContextItem(false));
        Assert.Same(a, owner.Get<ScreenA>());

        // ScreenA is already in the stack, so this call is expected to raise that same object to
        // the top. No second screen is made, and OnActivate is not called again.
        Assert.Same(a, owner.PushOrActivatFromStack<ScreenA>());
        Assert.Same(a, owner.GetTopContextItem(false));
        Assert.Equal(1, a.activations);

        // The screens already in the stack are hidden by deactivating their game objects, not
        // removed. ScreenC becomes the only visible top.
        owner.HideStackAndPush<ScreenC>();
        var c = owner.Get<ScreenC>();
        Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
        Assert.Same(c, owner.GetTopContextItem(false));

        // Closing ScreenC deactivates it once and shows the hidden screens again. ScreenA is the
        // top because of the reordering done above.
        owner.Back();
        Assert.Equal(1, c.deactivations);
        Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
        Assert.Same(a, owner.GetTopContextItem(false));

        // ScreenA blocks going back, so the stack is unchanged.
        owner.Back();
        Assert.Same(a, owner.GetTopContextItem(false));

        // ScreenC is no longer in the stack at this point. The test expects this call to pass
        // without failing.
        owner.UnsafeRemove<ScreenB>();
        owner.UnsafeRemove<ScreenC>();
        PlayerLoop.RunFrames(1, 0.02f);
        Assert.Equal(1, b.deactivations);
        // After one frame, both removed screens are expected to be destroyed, so their references
        // compare equal to null.
        Assert.True(b == null && c == null);

        // Back called on the screen itself closes it even though it blocks the owner's Back, which
        // leaves the stack empty.
        a.Back();
        Assert.Null(owner.GetTopContextItem(true));
    }

    [Fact]
    public void Modal_ShowsLocalizedTextsAndButtonsCallBackAndClose()
    {
        var owner = StartAndCloseAll();
        int ok = 0;
        int cancel = 0;

        // Show takes localization keys, and every visible text is resolved through LocDB.
        UIModalWindowContext.Show(owner, "#ui_close", "#ui_close", "#ui_ok", "#ui_cancel", () => ok++, () => cancel++);
        var modal = owner.Get<UIModalWindowContext>();
        Assert.Equal(new[] { "Close", "Close", "OK", "Cancel" }, new[] { modal.title.text, modal.message.text, modal.okCaption.text, modal.cancelCaption.text });
        Assert.True(modal.cancelButton.activeSelf);
        // The OK callback runs once, and the modal closes.
        modal.OnOkClick();
        Assert.Equal(1, ok);
        Assert.Null(owner.GetTopContextItem(false));

        // The message key is filled with the format arguments 42 and "Dune". A null cancel key
        // hides the cancel button.
        UIModalWindowContext.ShowFormat(owner, "#ui_ok", "#monologue_rival_challenge", "#ui_ok", null, 42, "Dune");
        modal = owner.Get<UIModalWindowContext>();
        Assert.Equal(string.Format(LocDB.Get("#monologue_rival_challenge"), 42, "Dune"), modal.message.text);
        Assert.False(modal.cancelButton.activeSelf);

        // ShowLocalized takes texts that are already final, and it returns the modal it shows.
        modal = UIModalWindowContext.ShowLocalized(owner, "T", "M", "Yes", "No", null, () => cancel++);
        modal.OnCancelClick();
        Assert.Equal(1, cancel);
    }

    [Fact]
    public void Queue_RulesForAddingAndFinding()
    {
        GameBoot.Start();
        // Events are added while the race state is current. Of the two race chain events, only the
        // second one, with intData1 2, is expected in the saved queue.
        States.Change<RaceRootState>();
        var chain = new GameEvent_ShowRaceChainWindow();
        chain.Init(1, 5000);
        GameNotifyManager.instance.AddGameEvent(chain);
        chain = new GameEvent_ShowRaceChainWindow();
        chain.Init(2, 5001);
        GameNotifyManager.instance.AddGameEvent(chain);
        Assert.Equal(new[] { 2 }, SavedQueue().Select(e => e.intData1));

        var levelUp2 = new GameEvent_LevelUp();
        levelUp2.Init(2);
        var levelUp3 = new GameEvent_LevelUp();
        levelUp3.Init(3);
        var queue = new ReadOnlyCollection<GameNotifyEvent>(new GameNotifyEvent[] { levelUp2, chain, levelUp3 });
        // levelUp2 has the right type but fails the priority test, and chain has the wrong type.
        // So the first match is levelUp3, whose priority the test expects to be 3003.
        Assert.Same(levelUp3, GameNotifyEvent.FindFirstInQueue<GameEvent_LevelUp>(queue, e => e.GetPriority() == 3003));
    }

    [Fact]
    public void States_ChangeRaisesEnterAndViewReady()
    {
        GameBoot.Start();
        BaseState entered = null;
        Type viewReady = null;
        // These handlers live in static events. GameBoot clears onEnterToNewState and every
        // EventHappened on each boot, so they don't reach later tests.
        States.onEnterToNewState += state => entered = state;
        GlobalEventSystem.GlobalEventSystem<GameStateViewReadyEvent>.EventHappened += e => viewReady = e.stateType;

        // No frame runs after the change, so both the enter event and the view-ready event must
        // fire before Change returns.
        States.Change<GarageGUIState>();

        Assert.IsType<GarageGUIState>(entered);
        Assert.Same(entered, States.current);
        Assert.Equal(typeof(GarageGUIState), viewReady);
    }
}
