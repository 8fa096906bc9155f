/*
 * Saves tracked times keyed by name. FilterByName keeps only the names that pass the given test
 * and then writes the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DI;

namespace SaveData
{
    public class TimeTrackerSaveData
    {
        public Dictionary<string, TimeTrackerInfoNode> estimatedTimes = new Dictionary<string, TimeTrackerInfoNode>();

        public void ForceSave()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }

        public void FilterByName(Func<string, bool> validationFunc)
        {
            // ToList copies the keys first, because removing entries while enumerating the
            // dictionary would throw.
            foreach (string name in estimatedTimes.Keys.Where(key => !validationFunc(key)).ToList())
            {
                estimatedTimes.Remove(name);
            }
            // The block is written even when nothing was removed.
            ForceSave();
        }
    }
}
