/*
 * Base for notifications that GameNotifyManager queues and shows one at a time. A subclass says
 * when it can show, how urgent it is and how to start, and may save and restore its state. By
 * default a show counts as done once no target object is set or the target is inactive in the
 * hierarchy. Protected helpers let a subclass replace queued events of its type, refuse a
 * duplicate, or take itself out of the manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DI;
using SaveData;
using UnityEngine;

public abstract class GameNotifyEvent
{
    public enum State
    {
        None,
        WorldMap,
        Garage
    }

    private GameObject m_doneShowTarget;

    protected virtual void InnerInit()
    {
        m_doneShowTarget = null;
    }

    public abstract bool IsCanShowNow(State curState, BaseContext topContext);

    // 0 is the most urgent
    public abstract int GetPriority();

    public abstract bool StartShow();

    public virtual GameEventSaveData GetSaveData()
    {
        var saveData = new GameEventSaveData();
        // Only the short type name is stored. Awake hands it to Type.GetType, which resolves such
        // a name only for types without a namespace.
        saveData.type = GetType().Name;
        return saveData;
    }

    public virtual bool RestoreFromData(GameEventSaveData dataBlock)
    {
        return true;
    }

    public virtual bool IsShowDone()
    {
        return m_doneShowTarget == null || !m_doneShowTarget.activeInHierarchy;
    }

    public virtual void Release()
    {
        m_doneShowTarget = null;
    }

    public virtual bool IsNeedAddToQueue(ReadOnlyCollection<GameNotifyEvent> currentQueue, out List<GameNotifyEvent> listToRemove)
    {
        listToRemove = null;
        return true;
    }

    /// <summary>
    /// Always accepts the new event and lists every queued T for the manager to remove and release,
    /// so the new event replaces them.
    /// </summary>
    protected bool NeedOnlyMe<T>(ReadOnlyCollection<GameNotifyEvent> currentQueue, out List<GameNotifyEvent> listToRemove) where T : GameNotifyEvent
    {
        listToRemove = new List<GameNotifyEvent>();
        foreach (var item in currentQueue)
        {
            if (item is T)
            {
                listToRemove.Add(item);
            }
        }
        return true;
    }

    /// <summary>
    /// Refuses when any queued event has exactly this runtime type.
    /// </summary>
    protected bool NeedOnlyOneInstance(ReadOnlyCollection<GameNotifyEvent> currentQueue)
    {
        foreach (var item in currentQueue)
        {
            if (item.GetType() == GetType())
            {
                return false;
            }
        }
        return true;
    }

    public static T FindFirstInQueue<T>(ReadOnlyCollection<GameNotifyEvent> queue, Predicate<T> predicate) where T : GameNotifyEvent
    {
        foreach (var item in queue)
        {
            var typedItem = item as T;
            if (typedItem != null && predicate(typedItem))
            {
                return typedItem;
            }
        }
        return null;
    }

    protected ContextOwner CurrentContextOwner()
    {
        return DependencyInjector.Resolve<ContextOwner>();
    }

    protected void SetDoneShowTargetGameObject(GameObject target)
    {
        m_doneShowTarget = target;
    }

    protected void DieQuietly()
    {
        GameNotifyManager.instance.Remove(this);
    }
}
