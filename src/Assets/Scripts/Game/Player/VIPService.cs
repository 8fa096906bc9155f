/*
 * Keeps the current VIP level as a data row and notifies listeners on every change. It posts a
 * VIP-end game event when the level drops or is removed.
 */
using System;
using DB;
using DB.Meta;
using DI;

public class VIPService
{
    public event Action<VIPLevelsMetaGrom, VIPLevelsMetaGrom> VIPLevelChangedEvent;

    // null: no VIP
    public VIPLevelsMetaGrom currentLevel { get; private set; }

    public static string GelLocIDForVIPLevel(int level)
    {
        // Returns the level's name field, which callers pass to LocDB.Get.
        return DependencyInjector.Resolve<BaseModel>().GetById<VIPLevelsMetaGrom>(level).name;
    }

    public void SetLevel(int levelId)
    {
        var prevLevel = currentLevel;
        currentLevel = DependencyInjector.Resolve<BaseModel>().GetById<VIPLevelsMetaGrom>(levelId);
        if (VIPLevelChangedEvent != null)
        {
            VIPLevelChangedEvent(currentLevel, prevLevel);
        }
        // Example: going from level 3 to 2, or to none, posts an end event for 3; starting from
        // none, or moving upward, posts nothing.
        if (prevLevel != null && (currentLevel == null || currentLevel.id < prevLevel.id))
        {
            var vipEnd = new GameEvent_VIPEnd();
            vipEnd.Init(prevLevel.id);
            GameNotifyManager.instance.AddGameEvent(vipEnd);
        }
    }
}
