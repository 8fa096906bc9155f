/*
 * Keeps the player's item list, taken from a save-data object, and publishes the component through
 * the static instance property. Load runs in Awake and again whenever server player data has been
 * applied; it repairs stored entries, notifies listeners and grants starting containers once. Add
 * and Remove merge or shrink stacks matched by stringId, write the list back through Save and
 * raise change events, while soft and hard currency items go to the money manager instead of the
 * list. Batch calls use the hidden variants, which skip per-item saving and events, then save and
 * notify once.
 */
using System.Collections.Generic;
using DI;
using Utils.CustomEvents;
using SaveData;
using UnityEngine;

public class Inventory : MonoBehaviour
{
	/// <summary>
	/// Carries the whole item list; raised after Load, after a batch change, and when Add creates a
	/// new stack, in which case the list is sorted first.
	/// </summary>
	public event System.Action<List<InventoryItem>> InventoryItemsChangedEvent;
	public event System.Action<InventoryItem> InventoryItemChangedEvent;
	public event System.Action InventoryClearedEvent;
	public event System.Action<InventoryItem> InventoryAddItemEvent;
	public event System.Action<InventoryItem> InventoryRemoveItemEvent;
	public event System.Action InventoryChangedEvent;

	public static Inventory instance { get; private set; }

	/// <summary>
	/// m_items is the list returned by m_saves.Get; edits to it are persisted only when Save hands
	/// it back with Set.
	/// </summary>
	private InventorySaveData m_saves;
	private List<InventoryItem> m_items;

	private SaveDataProxy m_saveDataProxy;
	private PelvaLixAnalyticsEventHandler m_analyticsEventHandler;

	private void Awake()
	{
		instance = this.InitInstance(instance);
		m_analyticsEventHandler = DependencyInjector.Resolve<PelvaLixAnalyticsEventHandler>();
		// Re-runs Load after server data is applied, replacing the local list; the handler is
		// removed again in OnDestroy.
		GlobalEventSystem.GlobalEventSystem<PlayerDataHasAppliedFromServerEvent>.EventHappened += OnSynchronized;
		Load();
	}

	private void OnSynchronized(PlayerDataHasAppliedFromServerEvent playerDataDownloadedFromServerEvent)
	{
		Load();
	}

	public bool IsHavePartsWithLevel(int level)
	{
		// True if any item is a car part whose upgradeLevel equals the given level.
		return Contains(item => item.ItemPredicate<InventoryItemCarPart>(part => part.upgradeLevel == level));
	}

	public void ProcessEnterWorldMap()
	{
		if (GameEvent_AutoSellCarParts.IsNeedAutoSell(this))
		{
			GameNotifyManager.instance.AddGameEvent(new GameEvent_AutoSellCarParts());
		}
	}

	private void OnDestroy()
	{
		instance = this.ReleaseInstance(instance);
		GlobalEventSystem.GlobalEventSystem<PlayerDataHasAppliedFromServerEvent>.EventHappened -= OnSynchronized;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Resolves the proxy and fetches the save object on every call, so a reload replaces m_items
	/// wholesale; listeners get the full list before container states are updated and the
	/// starting-container check runs.
	/// </summary>
	private void Load()
	{
		m_saveDataProxy = DependencyInjector.Resolve<SaveDataProxy>();
		m_saves = m_saveDataProxy.Get<InventorySaveData>();
		m_items = m_saves.Get();
		FixInventory();
		InventoryItemsChangedEvent.Call(m_items);
		InventoryChangedEvent.Call();
		ContainerUtils.ActualizeContainerStates();
		TryAddStartingContainer();
	}

	/// <summary>
	/// Three passes whose order matters: the "_shop" suffix is stripped from container ids, then
	/// entries typed None get a type from their stringId, then plain base-class entries are rebuilt
	/// as subclasses from that type. A container stored as "X_shop" becomes "X". The result is
	/// saved only if a pass changed something.
	/// </summary>
	private void FixInventory()
	{
		bool inventoryChanged = false;
		for (int i = 0; i < m_items.Count; i++)
		{
			InventoryItem item = m_items[i];
			if (item.type == DB.Enums.InventoryItemType.Container)
			{
				if (item.stringId.EndsWith("_shop"))
				{
					Debug.LogWarning($"[Inventory] Correct container name: {item.stringId}");
					item.stringId = item.stringId.Replace("_shop", string.Empty);
					inventoryChanged = true;
				}
			}
		}

		for (int i = 0; i < m_items.Count; i++)
		{
			InventoryItem item = m_items[i];
			if (item.type == DB.Enums.InventoryItemType.None)
			{
				var rightType = InventoryUtils.GetItemType(item.stringId);
				if (rightType != item.type)
				{
					Debug.LogWarning($"[Inventory] Correct item none type for: {item.stringId} to: {rightType}");
					item.type = rightType;
					inventoryChanged = true;
				}
				else
				{
					Debug.LogError($"[Inventory] Cannot correct none item type for: {item.stringId}");
				}
			}
		}

		for (int i = 0; i < m_items.Count; i++)
		{
			InventoryItem item = m_items[i];
			// Exact type check, so entries that are already subclasses are skipped; the error
			// branch also runs when Create returns null.
			if (item.GetType() == typeof(InventoryItem))
			{
				var newItem = InventoryUtils.Create(item.type, item.stringId, item.count);
				if (newItem != null && newItem.GetType() != typeof(InventoryItem))
				{
					Debug.LogWarning($"[Inventory] Correct InventoryItem type for: {item.stringId} to: {newItem.GetType()}");
					m_items[i] = newItem;
					inventoryChanged = true;
				}
				else
				{
					Debug.LogError($"[Inventory] Cannot conver base InventoryItem type for: {item.stringId}");
				}
			}
		}

		if (inventoryChanged)
		{
			Save();
		}
	}

	/// <summary>
	/// Runs only while the save flag is unset; grants the gacha starting container plus, when a
	/// chapter above 0 is unlocked, a pre-pack container for that chapter.
	/// </summary>
	private void TryAddStartingContainer()
	{
		if (!m_saves.startingContainerReceived)
		{
			var containers = new List<string>
			{
				DB.Globals.GlobalParams.instance.gachaParams.startingContainer
			};
			var chapterManager = DependencyInjector.Resolve<Custom.ChapterManager>();
			var lastUnlockedChapter = chapterManager.GetLastUnlockedChapterId();
			if (lastUnlockedChapter > 0)
			{
				var prePackTitle = ContainerUtils.MakePrePackContainerNameForChapter(lastUnlockedChapter, 5);
				containers.Add(prePackTitle);
			}

			foreach (var containerTitle in containers)
			{
				var container = InventoryUtils.CreateContainer(containerTitle);
				if (container != null)
				{
					// Each container is added with saving and events, then opened right away.
					Add(container, true);
					container.Open();
				}
			}
			// Set after the loop, even when a container could not be created, so the grant is
			// never retried; because the flag is still unset during these adds, Add sends no
			// analytics for them.
			m_saves.SetStartingContainerReceived();
		}
	}

	public void AddItems(List<InventoryItem> items)
	{
		ForEach(items, HiddenAddition);
	}

	public void RemoveItems(List<InventoryItem> items)
	{
		ForEach(items, HiddenRemoval);
	}

	/// <summary>
	/// A null list or action does nothing at all; otherwise every item is applied, then one save
	/// and one full-list event follow.
	/// </summary>
	private void ForEach(List<InventoryItem> items, System.Action<InventoryItem> action)
	{
		if (items != null && action != null)
		{
			items.ForEach(action);
			Save();
			InventoryItemsChangedEvent.Call(m_items);
			InventoryChangedEvent.Call();
		}
	}

	public void HiddenAddition(InventoryItem item)
	{
		Add(item, false, false);
	}

	/// <summary>
	/// Ignores null items and counts of zero or less. A new stringId stores the passed object
	/// itself as the stack; an existing one grows, e.g. a stack of 3 plus an item of 2 becomes 5.
	/// Either way the stack is marked not seen.
	/// </summary>
	public void Add(InventoryItem item, bool save = true, bool sendEvent = true)
	{
		if (item == null || item.count <= 0)
		{
			return;
		}

		if (TryAddAsCash(item))
		{
			return;
		}

		// Captured for the analytics call at the end.
		var count = item.count;
		var result = m_items.Find(target => target.stringId == item.stringId);
		bool isNew = false;
		if (result == null)
		{
			isNew = true;
			result = item;
			m_items.Add(item);
		}
		else
		{
			result.Add(item.count);
		}
		result.MarkAsNotSeen();
		if (save)
		{
			Save();
		}
		if (sendEvent)
		{
			if (isNew)
			{
				// GetSorted reorders the live list in place before passing it.
				InventoryItemsChangedEvent.Call(this.GetSorted());
			}
			else
			{
				InventoryItemChangedEvent.Call(result);
			}

			InventoryAddItemEvent.Call(item);
			InventoryChangedEvent.Call();
		}

		// Analytics only once the starting containers were granted; containers and other items are
		// reported through different calls.
		if (m_saves.startingContainerReceived)
		{
			if (item.type == DB.Enums.InventoryItemType.Container)
			{
				m_analyticsEventHandler.SendGachaContainerUsed(item.stringId, count);
			} 
			else
			{
				m_analyticsEventHandler.SendGachaInventoryAdd(item.stringId, count);
			}
		}
	}

	/// <summary>
	/// Soft goes to AddMoney and Hard to AddGold; returning true makes Add stop, so such items
	/// never enter the list, are not saved here and raise no inventory events.
	/// </summary>
	private bool TryAddAsCash(InventoryItem item)
	{
		if (item.type != DB.Enums.InventoryItemType.Soft &&
		    item.type != DB.Enums.InventoryItemType.Hard)
		{
			return false;
		}

		var moneyManager = DI.DependencyInjector.Resolve<MoneyManager>();
		if (item.type == DB.Enums.InventoryItemType.Soft)
		{
			moneyManager.AddMoney(item.count);
		}
		else if (item.type == DB.Enums.InventoryItemType.Hard)
		{
			moneyManager.AddGold(item.count);
		}

		return true;
	}

	public void HiddenRemoval(InventoryItem item)
	{
		Remove(item, false, false);
	}

	/// <summary>
	/// An unknown stringId is ignored. RemoveAndGetIsOver decides whether the whole stack leaves
	/// the list; the change event still carries that stack even after removal.
	/// </summary>
	public void Remove(InventoryItem item, bool save = true, bool sendEvent = true)
	{
		if (item == null)
		{
			return;
		}
		var result = m_items.Find(target => target.stringId == item.stringId);
		if (result == null)
		{
			return;
		}
		var count = item.count;
		bool isOver = result.RemoveAndGetIsOver(item.count);

        if (isOver)
		{
			m_items.Remove(result);
		}
		if (save)
		{
			Save();
		}
		if (sendEvent)
		{
			InventoryItemChangedEvent.Call(result);
			InventoryRemoveItemEvent.Call(item);
			InventoryChangedEvent.Call();
		}

		// Container removals are not reported.
		if (m_saves.startingContainerReceived)
		{
			if (item.type != DB.Enums.InventoryItemType.Container)
			{
				m_analyticsEventHandler.SendGachaInventoryRemove(item.stringId, count);
			}
		}
	}

	/// <summary>
	/// Matches by reference rather than stringId, drops the whole stack and saves, but raises no
	/// events.
	/// </summary>
	public void RemoveAbsolute(InventoryItem item)
	{
		if (item != null && m_items.Contains(item))
		{
			m_items.Remove(item);
			Save();
		}
	}

	public bool Spend(string stringId, int count)
	{
		InventoryItem item = GetItem(stringId);
		return Spend(item, count);
	}

	/// <summary>
	/// A count of zero or less succeeds without change; a missing item fails. Otherwise, with 5
	/// held and 3 spent, IsEnough passes and Remove receives a new item of count 3, saving and
	/// raising events.
	/// </summary>
	public bool Spend(InventoryItem item, int count)
	{
		if (count <= 0)
		{
			return true;
		}
		if (item == null)
		{
			return false;
		}
		if (item.IsEnough(count))
		{
			Remove(InventoryUtils.Create(item.stringId, count));
			return true;
		}
		return false;
	}


	/// <summary>
	/// Does nothing if no stack has the stringId; the change event carries the incoming item, not
	/// the stored one, and saving happens after the events.
	/// </summary>
	public void Replace(InventoryItem item)
	{
		InventoryItem result = GetItem(item.stringId);
		if (result != null)
		{
			result.Replace(item);
			InventoryItemChangedEvent.Call(item);
			InventoryChangedEvent.Call();
			Save();
		}
	}

	public void Clear()
	{
		m_items.Clear();
		Save();
		InventoryClearedEvent.Call();
		InventoryChangedEvent.Call();
	}

	public bool Contains(InventoryItem item)
	{
		return item != null && GetItem(item.stringId) != null;
	}

	/// <summary>
	/// Unlike Spend, a value of zero or less yields false here.
	/// </summary>
	public bool IsEnough(string stringId, int value)
	{
		if (value <= 0)
		{
			return false;
		}

		InventoryItem item = GetItem(stringId);
		return item != null && item.count >= value;
	}

	public InventoryItem GetItem(string stringId)
	{
		return m_items.Find(target => target.stringId == stringId);
	}

	/// <summary>
	/// For All this returns the live list itself; any other type returns a new filtered list.
	/// </summary>
	public List<InventoryItem> Get(DB.Enums.InventoryItemType inventoryItemType = DB.Enums.InventoryItemType.All)
	{
		return inventoryItemType == DB.Enums.InventoryItemType.All ? m_items : m_items.FindAll(target => target.type == inventoryItemType);
	}

	public List<InventoryItem> FindAll(System.Predicate<InventoryItem> predicate)
	{
		return m_items.FindAll(predicate);
	}

	public InventoryItem Find(System.Predicate<InventoryItem> predicate)
	{
		return m_items.Find(predicate);
	}

	public bool Contains(System.Predicate<InventoryItem> predicate)
	{
		return m_items.Find(predicate) != null;
	}

	public List<InventoryItem> GetSorted()
	{
		Sort();
		return m_items;
	}

	private void Sort()
	{
		m_items.Sort(new InventorySorting.InventoryItemComparer());
	}

	/// <summary>
	/// For All, null entries count toward the total; the typed search skips them.
	/// </summary>
	public bool HasItems(DB.Enums.InventoryItemType inventoryItemType = DB.Enums.InventoryItemType.All)
	{
		if (inventoryItemType == DB.Enums.InventoryItemType.All)
		{
			return m_items.Count > 0;
		}
		foreach (InventoryItem item in m_items)
		{
			if (item == null)
			{
				continue;
			}
			if (item.type == inventoryItemType)
			{
				return true;
			}
		}
		return false;
	}

	public int GetCount(string stringId)
	{
		InventoryItem item = GetItem(stringId);
		return item != null ? item.count : 0;
	}

	public bool SpendBooster(DB.Enums.BoosterType boosterType, int count = 1)
	{
		string stringId = InventoryUtils.GetBoosterStringId(boosterType);
		return Spend(stringId, count);
	}

	public void AddBooster(DB.Enums.BoosterType boosterType, int count = 1)
	{
		string stringId = InventoryUtils.GetBoosterStringId(boosterType);
		InventoryItemBooster item = new InventoryItemBooster(stringId, count);
		Add(item);
	}

	public InventoryItemBooster GetBooster(DB.Enums.BoosterType boosterType)
	{
		string stringId = InventoryUtils.GetBoosterStringId(boosterType);
		return GetItem(stringId) as InventoryItemBooster;
	}

	public bool HasBooster(DB.Enums.BoosterType boosterType, int count)
	{
		var booster = GetBooster(boosterType);
		return booster != null && booster.count >= count;
	}

	/// <summary>
	/// Returns null when no id exists for that upgrade and level, or when the stored item is not a
	/// car part.
	/// </summary>
	public InventoryItemCarPart GetCarPart(DB.Meta.UpgradeName upgradeType, int upgradeLevel)
	{
		string stringId = InventoryUtils.GetCarPartStrinId(upgradeType, upgradeLevel);
		if (stringId.IsNullOrEmtpy())
		{
			return null;
		}
		return GetItem(stringId) as InventoryItemCarPart;
	}

	/// <summary>
	/// Sums the counts of every stack of that type rather than counting stacks.
	/// </summary>
	public int GetCount(DB.Enums.InventoryItemType itemType)
	{
		int result = 0;
		foreach (InventoryItem item in m_items)
		{
			if (item == null)
			{
				continue;
			}
			if (item.type == itemType)
			{
				result += item.count;
			}
		}
		return result;
	}

	public int GetNotSeensCount()
	{
		int result = 0;
		foreach (InventoryItem item in m_items)
		{
			if (item == null)
			{
				continue;
			}
			if (item.seen == false)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Marks each item, then saves once without raising events.
	/// </summary>
	public void MarkAllAsSeens()
	{
		foreach (InventoryItem item in m_items)
		{
			MarkAsSeens(item);
		}
		Save();
	}

	public void Save()
	{
		m_saves.Set(m_items);
	}

	private static void MarkAsSeens(InventoryItem item)
	{
		if (item != null)
		{
			item.MarkAsSeen();
		}
	}

	public bool IsHaveOwnedCarDrawings()
	{
		// True if any car drawing refers to a car that CarServiceManager reports as owned.
		return Contains(item => item.ItemPredicate<InventoryItemCarDrawing>((drawing) => CarServiceManager.IsCarOwned(drawing.carId)));
    }
}
