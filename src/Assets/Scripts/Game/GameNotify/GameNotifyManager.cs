/*
 * Keeps a persisted queue of notification events and shows one at a time. Each frame after the
 * current show is done, it picks the queued event with the lowest priority number that can show in
 * the current screen state and top context, removes it and starts it. The queue is written to
 * GameNotifyQueueSaveData after each change, so pending events survive a restart.
 */
using System;
using System.Collections.Generic;
using DI;
using SaveData;
using UnityEngine;

public class GameNotifyManager : MonoBehaviour
{
    public static GameNotifyManager instance { get; private set; }

    public GameNotifyEvent currentEvent { get; private set; }

    private readonly List<GameNotifyEvent> m_queue = new List<GameNotifyEvent>();
    private GameNotifyQueueSaveData m_saveData;

    // restores the saved queue before the start can add anything to it
    private void Awake()
    {
        instance = this.InitInstance(instance);
        m_saveData = DependencyInjector.Resolve<SaveDataProxy>().Get<GameNotifyQueueSaveData>();
        foreach (var data in m_saveData.events)
        {
            // Each saved event is recreated from its type name with a parameterless constructor;
            // one whose RestoreFromData returns false is dropped.
            var gameEvent = (GameNotifyEvent)Activator.CreateInstance(Type.GetType(data.type));
            if (gameEvent.RestoreFromData(data))
            {
                m_queue.Add(gameEvent);
            }
        }
        if (m_queue.Count > 0)
        {
            Debug.Log("[GameNotifyManager] restored " + m_queue.Count + " queued events");
        }
        // Writes back only the restored events, without the dropped ones.
        SaveQueue();
    }

    private void OnDestroy()
    {
        instance = this.ReleaseInstance(instance);
    }

    public void AddGameEvent(GameNotifyEvent gameEvent)
    {
        List<GameNotifyEvent> listToRemove;
        if (!gameEvent.IsNeedAddToQueue(m_queue.AsReadOnly(), out listToRemove))
        {
            return;
        }
        // listToRemove may be null, which is the base default; listed events leave the queue and
        // are released before the new one is added.
        if (listToRemove != null)
        {
            foreach (var item in listToRemove)
            {
                m_queue.Remove(item);
                item.Release();
            }
        }
        m_queue.Add(gameEvent);
        SaveQueue();
    }

    public void Remove(GameNotifyEvent gameEvent)
    {
        // The showing event is not in the queue, so clearing it needs no save, and the next Update
        // picks another event.
        if (currentEvent == gameEvent)
        {
            currentEvent = null;
        }
        else if (m_queue.Remove(gameEvent))
        {
            SaveQueue();
        }
        gameEvent.Release();
    }

    private void Update()
    {
        if (currentEvent != null)
        {
            if (!currentEvent.IsShowDone())
            {
                return;
            }
            var doneEvent = currentEvent;
            currentEvent = null;
            doneEvent.Release();
        }

        var state = CurrentState();
        var topContext = DependencyInjector.Resolve<ContextOwner>().GetTopContextItem(false);
        GameNotifyEvent next = null;
        foreach (var item in m_queue)
        {
            // Strict less-than keeps the earliest queued of equal priority: priorities 2, 0, 0
            // pick the first 0. IsCanShowNow is asked only of candidates that would win.
            if ((next == null || item.GetPriority() < next.GetPriority()) && item.IsCanShowNow(state, topContext))
            {
                next = item;
            }
        }
        if (next == null)
        {
            return;
        }

        // The event is removed and saved before StartShow, so one that fails to start is dropped,
        // not retried.
        m_queue.Remove(next);
        SaveQueue();
        currentEvent = next;
        Debug.Log("[GameNotifyManager] show " + next);
        if (!next.StartShow())
        {
            currentEvent = null;
            next.Release();
        }
    }

    private static GameNotifyEvent.State CurrentState()
    {
        if (States.current is WorldMapState)
        {
            return GameNotifyEvent.State.WorldMap;
        }
        if (States.current is GarageGUIState)
        {
            return GameNotifyEvent.State.Garage;
        }
        return GameNotifyEvent.State.None;
    }

    private void SaveQueue()
    {
        m_saveData.events.Clear();
        foreach (var item in m_queue)
        {
            var data = item.GetSaveData();
            if (data != null)
            {
                m_saveData.events.Add(data);
            }
        }
        m_saveData.Save();
    }
}
