/*
 * Two persisted lists of offer ids, one for shown offers and one for actual offers. Save writes
 * both through SaveDataProxy.
 */
using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class SpecialOffersSaveData
    {
        public List<int> shownOffersIds = new List<int>();
        public List<int> actualOffersIds = new List<int>();

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
