/*
 * Persisted ids of owned cars. Add appends an id without checking for duplicates and saves at
 * once.
 */
using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class OwnedCarsSaveData
    {
        public List<int> ownedCarIds = new List<int>();

        public void Add(int carId)
        {
            ownedCarIds.Add(carId);
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
