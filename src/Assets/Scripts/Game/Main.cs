/*
 * Plain services are registered first. Then the manager prefabs under Resources/Managers are
 * instantiated and registered, and then the root canvas with its ContextOwner. The first state
 * starts only after that, because WorldMapState resolves ContextOwner and uses Inventory.instance.
 */
using DI;
using UnityEngine;
using UnityEngine.UI;
using Utils.CustomEvents;

// The start: what the game's scene holds. Creates and joins every service and manager, then enters the first state.
public class Main : MonoBehaviour
{
    private void Awake()
    {
        DependencyInjector.Register(new SaveData.SaveDataProxy());
        DependencyInjector.Register(new PelvaLixAnalyticsEventHandler());
        // The static instance is set before registering, so code using MoneyManager.instance and
        // code resolving it share one object.
        MoneyManager.instance = new MoneyManager();
        DependencyInjector.Register(MoneyManager.instance);
        DependencyInjector.Register(new FuelService());
        DependencyInjector.Register(new VIPService());
        DependencyInjector.Register(new FreeRaceManager());
        DependencyInjector.Register(new PlayerManager());
        DependencyInjector.Register(new Custom.ChapterManager());
        DependencyInjector.Register(new GameManager());
        DependencyInjector.Register(new Ads.AdsManager());

        // Created in this order, so the dictionaries and BaseModel exist before Inventory and the
        // managers after it.
        Create<DB.XMLDictionariesManager>();
        Create<MivatroDatabase.MivatroDictionariesManager>();
        Create<DB.BaseModel>();
        Create<TimeTracker>();
        Create<UpgradeService>();
        Create<GameNotifyManager>();
        Create<InventoryItemIcons>();
        Create<InventoryPools>();
        Create<Inventory>();
        Create<SpecialOffersManager>();
        Create<TrackBuilder>();

        var rootCanvas = new GameObject("RootCanvas");
        // Canvas is added before ContextOwner, whose Awake reads it and which also requires a
        // Canvas.
        rootCanvas.AddComponent<Canvas>();
        rootCanvas.AddComponent<CanvasScaler>();
        rootCanvas.AddComponent<RootCanvas>();
        rootCanvas.AddComponent<ReferenceCanvasScaler>();
        DependencyInjector.Register(rootCanvas.AddComponent<ContextOwner>());

        States.Change<WorldMapState>();
        // Raised only after the first state has been entered.
        GlobalEventSystem.GlobalEventSystem<PurchasesNowAvailable>.Raise(new PurchasesNowAvailable());
        Debug.Log("[Main] started: " + Inventory.instance.Get().Count + " items in the inventory");
    }

    private static T Create<T>() where T : Object
    {
        // Loads the prefab named after the type, such as Managers/Inventory, and registers the
        // clone rather than the loaded asset.
        T instance = Instantiate(Resources.Load<T>("Managers/" + typeof(T).Name));
        DependencyInjector.Register(instance);
        return instance;
    }
}
