/*
 * Records which monologue ids have been viewed. Each call to SetMonologueViewed writes the block,
 * even for an id that is already listed.
 */
using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class ViewedMonologuesSaveData
    {
        public List<int> viewedIds = new List<int>();

        public bool IsMonologueViewed(int id)
        {
            return viewedIds.Contains(id);
        }

        public void SetMonologueViewed(int id)
        {
            viewedIds.AddOnce(id);
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
