/*
 * Player level and experience. A fresh block starts at level 1 with no experience.
 */
using DI;

namespace SaveData
{
    public class PlayerSaveData
    {
        public int level = 1;
        public int experience;

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
