/*
 * Persists the queued game events in list order. Save writes the whole queue through
 * SaveDataProxy.
 */
using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class GameNotifyQueueSaveData
    {
        public List<GameEventSaveData> events = new List<GameEventSaveData>();

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
