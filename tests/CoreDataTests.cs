/*
 * Boots the game through GameBoot and checks three services: the data model, save files and
 * TimeTracker timers. Saves and timers are checked again after GameBoot.Restart, which keeps the
 * current save folder, so the second boot reads what the first one wrote. GameBoot.Start would
 * make a fresh, empty folder instead. Time checks use two-second ranges because the wall clock can
 * tick between one call and the next.
 */
using System.IO;
using System.Linq;
using DB;
using DB.Globals;
using DB.Meta;
using DI;
using MivatroDatabase;
using SaveData;
using UnityEngine;
using Xunit;

// Game data, saves and timers, through the start.
public class CoreDataTests
{
    /// <summary>
    /// Each lookup form is checked against known rows. FindById is the form expected to give null
    /// for an id that is absent, here -1.
    /// </summary>
    [Fact]
    public void GameData_BaseModelAnswersFromBothManagers()
    {
        GameBoot.Start();
        var model = DependencyInjector.Resolve<BaseModel>();

        // held by MivatroDictionariesManager
        Assert.Equal("starter_pack", model.GetById<StoreItemMetaMivatro>(101).name);
        Assert.Equal(101, model.Get<StoreItemMetaMivatro>(item => item.name == "starter_pack").id);
        // Assert.Same requires QueryAll to hand back the very collection the manager holds, not a
        // copy built by the model.
        Assert.Same(model.QueryAll<StoreItemMetaMivatro>(), DependencyInjector.Resolve<MivatroDictionariesManager>().QueryAll<StoreItemMetaMivatro>());
        Assert.Null(model.FindById<StoreItemMetaMivatro>(-1));
        Assert.NotEmpty(model.carUpgrades.upgrades);

        // not held by the first manager: BaseModel falls back to XMLDictionariesManager
        Assert.Null(DependencyInjector.Resolve<MivatroDictionariesManager>().QueryAll<MonologueCharacterMetaGrom>());
        // The null from the Mivatro manager just above means that the answers below can only come
        // through the fallback manager.
        var characters = model.QueryAll<MonologueCharacterMetaGrom>();
        Assert.Equal("rival", model.FindById<MonologueCharacterMetaGrom>(2).avatar);
        Assert.Equal(1, model.Get<MonologueCharacterMetaGrom>(c => c.avatar == "mechanic").id);
        Assert.Null(model.Get<MonologueCharacterMetaGrom>(c => c.avatar == "nobody"));
        // A reducer that keeps the larger id must agree with LINQ's Max. FilteredAggregate applies
        // the filter first: with c.id < 2 only id 1 is left. With no match at all, the expected
        // result is null rather than an exception.
        Assert.Equal(characters.Max(c => c.id), model.Aggregate<MonologueCharacterMetaGrom>((a, b) => a.id > b.id ? a : b).id);
        Assert.Equal(1, model.FilteredAggregate<MonologueCharacterMetaGrom>(c => c.id < 2, (a, b) => a.id > b.id ? a : b).id);
        Assert.Null(model.FilteredAggregate<MonologueCharacterMetaGrom>(c => c.id < 0, (a, b) => a));

        Assert.Equal("container_1", GlobalParams.instance.gachaParams.startingContainer);
        Assert.Equal(5, GlobalParams.instance.fuel.maxFuel);
        Assert.Equal(2, GlobalParams.instance.skip.goldPerMinute);
        Assert.Equal("OK", LocDB.Get("#ui_ok"));
        // An unknown key comes back unchanged, so missing translations show the raw key.
        Assert.Equal("#no_such_key", LocDB.Get("#no_such_key"));
    }

    [Fact]
    public void Saves_WhatOneStartWritesTheNextReads()
    {
        GameBoot.Start();
        var proxy = DependencyInjector.Resolve<SaveDataProxy>();
        // Only the offers are saved by hand. The test still expects monologue 5 to be viewed after
        // the restart, so SetMonologueViewed must persist by itself.
        proxy.Get<ViewedMonologuesSaveData>().SetMonologueViewed(5);
        var offers = proxy.Get<SpecialOffersSaveData>();
        offers.shownOffersIds.Add(7);
        offers.Save();
        // The save file is named after the save data class with a .json extension, inside
        // Application.persistentDataPath.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SpecialOffersSaveData.json")));

        GameBoot.Restart();
        proxy = DependencyInjector.Resolve<SaveDataProxy>();
        Assert.Contains(7, proxy.Get<SpecialOffersSaveData>().shownOffersIds);
        var viewed = proxy.Get<ViewedMonologuesSaveData>();
        Assert.True(viewed.IsMonologueViewed(5));
        // Id 6 was never marked, which shows the check does not answer true for every id.
        Assert.False(viewed.IsMonologueViewed(6));
    }

    [Fact]
    public void Timers_CountWallClockSecondsAndSurviveARestart()
    {
        GameBoot.Start();
        var tracker = TimeTracker.instance;
        long now = TimeTracker.GetCurrentTimeInSec();

        tracker.SetupTimer("upgrade", 100);
        Assert.True(tracker.DoesTimerExist("upgrade"));
        // The timer was set to 100 seconds, so up to two seconds may already have ticked off by
        // this read.
        Assert.InRange(tracker.GetTimeLeft("upgrade"), 98, 100);
        Assert.InRange(tracker.GetTimePassed("upgrade"), 0, 2);

        // A negative shift moves the start 30 seconds into the past. Time left becomes 100 - 30 =
        // 70 and time passed becomes 30, each within the two-second margin.
        tracker.ShiftTimerStart("upgrade", -30);
        Assert.InRange(tracker.GetTimeLeft("upgrade"), 68, 70);
        Assert.InRange(tracker.GetTimePassed("upgrade"), 30, 32);
        tracker.SaveTimerValues("upgrade", out long start, out long duration);
        Assert.Equal(100, duration);
        Assert.InRange(start, now - 30, now - 28);

        // an ended timer has no time left, a missing one neither
        tracker.RestoreTimer("offer", now - 50, 40);
        Assert.Equal(0, tracker.GetTimeLeft("offer"));
        Assert.InRange(tracker.GetTimePassed("offer"), 50, 52);
        tracker.RemoveTimer("offer");
        Assert.False(tracker.DoesTimerExist("offer"));
        Assert.Equal(0, tracker.GetTimeLeft("offer"));
        tracker.SaveTimerValues("offer", out start, out duration);
        // Only the sum is checked: a missing timer must report 0 for both start and duration.
        Assert.Equal(0, start + duration);

        tracker.SetupTimer("banner", 10);
        // The predicate keeps the timers it accepts, so every timer named banner is dropped.
        tracker.FilterByName(name => name != "banner");
        Assert.False(tracker.DoesTimerExist("banner"));
        tracker.ForceReload();
        Assert.True(tracker.DoesTimerExist("upgrade"));

        GameBoot.Restart();
        tracker = TimeTracker.instance;
        // After ForceReload and a restart, upgrade keeps its shifted time left, and the filtered
        // banner does not come back.
        Assert.InRange(tracker.GetTimeLeft("upgrade"), 68, 70);
        Assert.False(tracker.DoesTimerExist("banner"));
    }
}
