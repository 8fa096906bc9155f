/*
 * A persisted list of completed checkpoint ids. Save writes the whole block through SaveDataProxy.
 */
using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class FreeRaceSaveData
    {
        public List<int> completedCheckpointIds = new List<int>();

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
