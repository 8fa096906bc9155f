using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Boots the game as a scene would: one object with Main, one frame.
public static class GameBoot
{
    private static string s_saveFolder;

    public static void Start()
    {
        if (s_saveFolder != null && Directory.Exists(s_saveFolder))
        {
            Directory.Delete(s_saveFolder, true);
        }
        s_saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(s_saveFolder);
        Restart();
    }

    public static void Restart()
    {
        PlayerLoop.Reset();
        ClearLeakedStatics();
        Application.persistentDataPath = s_saveFolder;
        new GameObject("Main").AddComponent<Main>();
        PlayerLoop.RunFrames(1, 0.02f);
    }

    // Handlers and pools that the game's objects keep in statics and never drop on destroy.
    private static void ClearLeakedStatics()
    {
        ClearStatic(typeof(States), "onEnterToNewState");
        ClearStatic(typeof(InventoryPools), "m_previewPool");
        foreach (var type in typeof(Main).Assembly.GetTypes())
        {
            if (type.Namespace == "Utils.CustomEvents" && !type.IsNested)
            {
                ClearStatic(typeof(GlobalEventSystem.GlobalEventSystem<>).MakeGenericType(type), "EventHappened");
            }
        }
    }

    private static void ClearStatic(Type type, string name)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, null);
    }
}
