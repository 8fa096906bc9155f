using DI;

namespace SaveData
{
    // Fuel is kept as what is missing to the maximum, so a new player starts full.
    public class FuelSaveData
    {
        public int spentFuel;

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
