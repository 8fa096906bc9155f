/*
 * Tracks a state for every car upgrade, by car, type and level. A saved node, once created,
 * decides the state; otherwise it is worked out from the upgrade data and from whether the level
 * below is installed. SetUpgradeInProcess starts a named TimeTracker timer and saves InProcess.
 * Update polls those timers and moves each expired upgrade to Processed, and SetUpgradeInstalled
 * then moves Processed to Installed, which GetCarSpecs adds onto the car's base specs. Owned
 * mechanics cap how many upgrades can be in process at once, and buying a mechanic's store item
 * adds it to the saved owned list. Every state change is written to the saves at once, and Awake
 * must have run before any other member is used, because it fills the model and saves fields.
 */
using System;
using DB;
using DB.Globals;
using DB.Meta;
using DI;
using DynamicModels.Details;
using MivatroDatabase;
using SaveData;
using UnityEngine;
using Utils.CustomEvents;

// Upgrades of the cars: per car, type and level, a state from the data and the saves; setup timers on TimeTracker.
public class UpgradeService : MonoBehaviour
{
    /// <summary>
    /// Null until Awake has run.
    /// </summary>
    public static UpgradeService instance { get; private set; }

    /// <summary>
    /// The four upgrade events pass the car id, the upgrade type and the level.
    /// </summary>
    public event Action<int, UpgradeName, int> UpgradeCollectedEvent;
    public event Action<int, UpgradeName, int> UpgradeStartedEvent;
    public event Action<int, UpgradeName, int> UpgradeProcessedEvent;
    public event Action<int, UpgradeName, int> UpgradeInstalledEvent;
    /// <summary>
    /// Gets the frame's Time.deltaTime, and only on frames where at least one upgrade was in
    /// process when Update started.
    /// </summary>
    public event Action<float> UpgradeTimerChangeEvent;

    /// <summary>
    /// The data model holds the upgrade rows, the per-car base specs and the mechanics.
    /// </summary>
    private BaseModel m_model;
    /// <summary>
    /// The saved upgrade nodes and the ids of bought mechanics; SetState and OnPurchaseSuccessful
    /// save it after every change.
    /// </summary>
    private UpgradesSaveData m_saves;

    private void Awake()
    {
        instance = this.InitInstance(instance);
        m_model = DependencyInjector.Resolve<BaseModel>();
        m_saves = DependencyInjector.Resolve<SaveDataProxy>().Get<UpgradesSaveData>();
        // The event is static, so this handler must be removed in OnDestroy; otherwise the static
        // event keeps a reference to the destroyed component and keeps calling it.
        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.EventHappened += OnPurchaseSuccessful;
    }

    private void OnDestroy()
    {
        instance = this.ReleaseInstance(instance);
        GlobalEventSystem.GlobalEventSystem<PurchaseSuccessfulEvent>.EventHappened -= OnPurchaseSuccessful;
    }

    // the notification is not saved with the queue: it comes back on every start while upgrades are at the mechanics
    private void Start()
    {
        if (HasAnyUpgradesInState(-1, CarUpgradeState.InProcess, CarUpgradeState.Processed))
        {
            GameNotifyManager.instance.AddGameEvent(new GameEvent_UpgradeComplete());
        }
    }

    private void Update()
    {
        // FindAll builds a new list first, so the loop runs over a snapshot. SetUpgradeProcessed
        // only changes the state of nodes that already exist, so the list does not change while it
        // is being walked.
        var inProcess = m_saves.upgrades.FindAll(node => node.state == CarUpgradeState.InProcess);
        if (inProcess.Count == 0)
        {
            return;
        }
        foreach (var node in inProcess)
        {
            // A time left of zero or less ends the setup.
            if (TimeTracker.instance.GetTimeLeft(GetTimerName(node.carId, node.type, node.level)) <= 0)
            {
                SetUpgradeProcessed(node.carId, node.type, node.level);
            }
        }
        // Still raised on a frame where every upgrade in process has just finished, because the
        // count was taken before the loop.
        UpgradeTimerChangeEvent.Call(Time.deltaTime);
    }

    /// <summary>
    /// T must be a type the upgrade data object can be cast to, or the cast throws. With no
    /// matching upgrade, a reference-type T gives null.
    /// </summary>
    public T GetUpgradeByLevel<T>(UpgradeName upgradeType, int upgradeLevel, int carId)
    {
        return (T)(object)FindUpgrade(carId, upgradeType, upgradeLevel);
    }

    public int GetUpgradeCost(UpgradeMetaGrom upgrade, int carId)
    {
        return upgrade.cost;
    }

    /// <summary>
    /// A saved node wins; otherwise the level is worked out recursively. For example, with no nodes
    /// at all, level 3 asks about level 2, which asks about level 1. Level 1 is Unlocked, so level
    /// 2 is not Installed, and level 3 comes out Locked.
    /// </summary>
    public CarUpgradeState GetUpgradeState(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        var node = FindNode(carId, upgradeType, upgradeLevel);
        if (node != null)
        {
            return node.state;
        }
        // An upgrade with no data row for this car can never open.
        if (FindUpgrade(carId, upgradeType, upgradeLevel) == null)
        {
            return CarUpgradeState.Locked;
        }
        // a level opens when the one before it is installed
        bool opened = upgradeLevel <= 1 || GetUpgradeState(carId, upgradeType, upgradeLevel - 1) == CarUpgradeState.Installed;
        return opened ? CarUpgradeState.Unlocked : CarUpgradeState.Locked;
    }

    public bool IsUpgradeState(int carId, UpgradeName upgradeType, int upgradeLevel, CarUpgradeState state)
    {
        return GetUpgradeState(carId, upgradeType, upgradeLevel) == state;
    }

    public bool HasUpgradeInProcess(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        return IsUpgradeState(carId, upgradeType, upgradeLevel, CarUpgradeState.InProcess);
    }

    // carId -1: any car
    public bool HasAnyUpgradesInState(int carId, params CarUpgradeState[] states)
    {
        // Array.IndexOf tests whether the node's state is in the list; an empty states list
        // matches nothing and gives false.
        return m_saves.upgrades.Exists(node => (carId < 0 || node.carId == carId) && Array.IndexOf(states, node.state) >= 0);
    }

    /// <summary>
    /// Fails without changing anything unless the upgrade is Unlocked or Collected and a mechanic
    /// is free. setupTime is in seconds, as the log shows.
    /// </summary>
    public bool SetUpgradeInProcess(int carId, UpgradeName upgradeType, int upgradeLevel, int setupTime)
    {
        var state = GetUpgradeState(carId, upgradeType, upgradeLevel);
        if ((state != CarUpgradeState.Unlocked && state != CarUpgradeState.Collected) || !HasFreeMechanics())
        {
            return false;
        }
        // The timer is set before the state is saved; Update and GetSetupTimer find it again by
        // the same name.
        TimeTracker.instance.SetupTimer(GetTimerName(carId, upgradeType, upgradeLevel), setupTime);
        SetState(carId, upgradeType, upgradeLevel, CarUpgradeState.InProcess);
        Debug.Log(string.Format("[Upgrades] car {0} {1} {2} in process for {3} s", carId, upgradeType, upgradeLevel, setupTime));
        // parts and money are taken (collected) and a mechanic starts at once, so Collected is never kept:
        // a Collected upgrade, if one is stored, starts here too when the state panel asks
        if (UpgradeCollectedEvent != null)
        {
            UpgradeCollectedEvent(carId, upgradeType, upgradeLevel);
        }
        if (UpgradeStartedEvent != null)
        {
            UpgradeStartedEvent(carId, upgradeType, upgradeLevel);
        }
        return true;
    }

    /// <summary>
    /// Does nothing unless the upgrade is Processed, so InProcess cannot be skipped past.
    /// </summary>
    public void SetUpgradeInstalled(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        if (!IsUpgradeState(carId, upgradeType, upgradeLevel, CarUpgradeState.Processed))
        {
            return;
        }
        SetState(carId, upgradeType, upgradeLevel, CarUpgradeState.Installed);
        Debug.Log(string.Format("[Upgrades] car {0} {1} {2} installed", carId, upgradeType, upgradeLevel));
        if (UpgradeInstalledEvent != null)
        {
            UpgradeInstalledEvent(carId, upgradeType, upgradeLevel);
        }
    }

    /// <summary>
    /// 0 for any upgrade that is not in process.
    /// </summary>
    public float GetSetupTimer(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        if (!HasUpgradeInProcess(carId, upgradeType, upgradeLevel))
        {
            return 0;
        }
        return TimeTracker.instance.GetTimeLeft(GetTimerName(carId, upgradeType, upgradeLevel));
    }

    // gold for every started minute left
    public int GetSkipCost(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        // For example, 61 s left gives CeilToInt(1.017) = 2 minutes, so the cost is 2 ×
        // goldPerMinute; 0 s left costs nothing.
        int minutes = Mathf.CeilToInt(GetSetupTimer(carId, upgradeType, upgradeLevel) / 60f);
        return minutes * GlobalParams.instance.skip.goldPerMinute;
    }

    public void SkipTimeForUpgradeWithAD(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        if (HasUpgradeInProcess(carId, upgradeType, upgradeLevel))
        {
            int skip = GlobalParams.instance.ads.upgradeSkipTimeSec;
            // Passes the negative of the ad skip seconds to the timer's start shift. Finishing the
            // upgrade is left to Update's time-left check.
            TimeTracker.instance.ShiftTimerStart(GetTimerName(carId, upgradeType, upgradeLevel), -skip);
            Debug.Log(string.Format("[Upgrades] car {0} {1} {2}: {3} s skipped for an ad", carId, upgradeType, upgradeLevel, skip));
        }
    }

    /// <summary>
    /// Ends the setup at once: the timer is removed and the upgrade becomes Processed, whatever
    /// time was left.
    /// </summary>
    public void ForceDeliveryUpgrade(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        if (HasUpgradeInProcess(carId, upgradeType, upgradeLevel))
        {
            SetUpgradeProcessed(carId, upgradeType, upgradeLevel);
        }
    }

    /// <summary>
    /// For example, 2 owned mechanics with 2 upgrades in process gives false; a third mechanic
    /// would free one.
    /// </summary>
    public bool HasFreeMechanics()
    {
        var mechanics = m_model.QueryAll<CarMechanicMetaMivatro>();
        int owned = mechanics.FindAll(IsOwned).Count;
        return owned > m_saves.upgrades.FindAll(node => node.state == CarUpgradeState.InProcess).Count;
    }

    public bool IsMechanicOwned(int mechanicId)
    {
        var mechanic = m_model.GetById<CarMechanicMetaMivatro>(mechanicId);
        // An unknown mechanic id gives false.
        return mechanic != null && IsOwned(mechanic);
    }

    private bool IsOwned(CarMechanicMetaMivatro mechanic)
    {
        // A mechanic counts as owned if the data marks it as owned by default or if its id is in
        // the saved list.
        return mechanic.ownedByDefault || m_saves.ownedMechanics.Contains(mechanic.id);
    }

    /// <summary>
    /// Static, and it resolves the model itself, so it does not depend on the instance's Awake.
    /// </summary>
    public static CarMechanicMetaMivatro FindMechanicFromStoreItem(StoreItemMetaMivatro storeItem)
    {
        return DependencyInjector.Resolve<BaseModel>().Get<CarMechanicMetaMivatro>(mechanic => mechanic.storeItemId == storeItem.id);
    }

    /// <summary>
    /// Starts from the car's base row and adds each installed upgrade's rating and four specs. For
    /// example, a base top speed of 200 with installed levels adding 5 and 8 gives 213.
    /// </summary>
    public CarSpecs GetCarSpecs(PlayerCar car)
    {
        var data = m_model.carUpgrades.cars.Find(item => item.carId == car.id);
        var specs = new CarSpecs
        {
            carId = car.id, rating = data.rating, topSpeed = data.topSpeed,
            horsePower = data.horsePower, accel100 = data.accel100, sideAccel = data.sideAccel
        };
        foreach (var node in m_saves.upgrades.FindAll(item => item.carId == car.id && item.state == CarUpgradeState.Installed))
        {
            var upgrade = FindUpgrade(node.carId, node.type, node.level);
            specs.rating += upgrade.rating;
            specs.topSpeed += upgrade.specs.topSpeed;
            specs.horsePower += upgrade.specs.horsePower;
            specs.accel100 += upgrade.specs.accel100;
            specs.sideAccel += upgrade.specs.sideAccel;
        }
        return specs;
    }

    public int GetOveralCarRating(int carId)
    {
        // Mathf.RoundToInt rounds halves to the even number, so a rating of 72.5 shows as 72.
        return Mathf.RoundToInt(GetCarSpecs(new PlayerCar(carId)).rating);
    }

    /// <summary>
    /// Order: the timer is dropped, the new state is saved, listeners are told, and then the
    /// completion notification is queued.
    /// </summary>
    private void SetUpgradeProcessed(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        TimeTracker.instance.RemoveTimer(GetTimerName(carId, upgradeType, upgradeLevel));
        SetState(carId, upgradeType, upgradeLevel, CarUpgradeState.Processed);
        Debug.Log(string.Format("[Upgrades] car {0} {1} {2} processed", carId, upgradeType, upgradeLevel));
        if (UpgradeProcessedEvent != null)
        {
            UpgradeProcessedEvent(carId, upgradeType, upgradeLevel);
        }
        GameNotifyManager.instance.AddGameEvent(new GameEvent_UpgradeComplete());
    }

    private void OnPurchaseSuccessful(PurchaseSuccessfulEvent e)
    {
        var mechanic = FindMechanicFromStoreItem(e.info.storeItem);
        // The ownership check keeps a mechanic's id from being added twice, and skips mechanics
        // owned by default.
        if (mechanic != null && !IsMechanicOwned(mechanic.id))
        {
            m_saves.ownedMechanics.Add(mechanic.id);
            m_saves.Save();
        }
    }

    private UpgradeMetaGrom FindUpgrade(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        return m_model.carUpgrades.upgrades.Find(item => item.carId == carId && item.type == upgradeType && item.level == upgradeLevel);
    }

    private UpgradesSaveData.Node FindNode(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        return m_saves.upgrades.Find(node => node.carId == carId && node.type == upgradeType && node.level == upgradeLevel);
    }

    /// <summary>
    /// The node is created on its first state change, which is why GetUpgradeState derives Locked
    /// and Unlocked for upgrades that have no node.
    /// </summary>
    private void SetState(int carId, UpgradeName upgradeType, int upgradeLevel, CarUpgradeState state)
    {
        var node = FindNode(carId, upgradeType, upgradeLevel);
        if (node == null)
        {
            node = new UpgradesSaveData.Node { carId = carId, type = upgradeType, level = upgradeLevel };
            m_saves.upgrades.Add(node);
        }
        node.state = state;
        m_saves.Save();
    }

    private static string GetTimerName(int carId, UpgradeName upgradeType, int upgradeLevel)
    {
        // The enum name is used, so car 12, Turbo, level 2 gives "upgrade_12_Turbo_2"; each
        // upgrade has its own timer.
        return "upgrade_" + carId + "_" + upgradeType + "_" + upgradeLevel;
    }
}
