/*
 * Persisted gold and money balances. Callers change the fields, then call Save.
 */
using DI;

namespace SaveData
{
    public class MoneySaveData
    {
        public int gold;
        public int money;

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
