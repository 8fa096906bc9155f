using System.Collections.Generic;
using DI;

namespace SaveData
{
    public class ChapterSaveData
    {
        // campaign id -> its last closed chapter id
        public Dictionary<int, int> lastClosedChapterIds = new Dictionary<int, int>();

        public void Save()
        {
            DependencyInjector.Resolve<SaveDataProxy>().Save(this);
        }
    }
}
