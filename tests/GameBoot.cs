using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Boots the game as a scene would: one object with Main, one frame.
public static class GameBoot
{
    /// <summary>
    /// Start gives every test a new empty temp folder, and Restart reuses it, so one boot's saves
    /// are what the next boot reads.
    /// </summary>
    private static string s_saveFolder;

    public static void Start()
    {
        // The folder is null before the first Start. The previous test's folder is deleted here
        // instead of at its end, so a failing test still cleans up the one before it.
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
        // This is set before Main is added, because Main's start-up reads and writes saves under
        // this path during that first frame.
        Application.persistentDataPath = s_saveFolder;
        new GameObject("Main").AddComponent<Main>();
        PlayerLoop.RunFrames(1, 0.02f);
    }

    // Statics that outlive the destroyed objects: handlers never unsubscribed (or only in a context's
    // OnDeactivate, which a reset skips), the pool of preview cards and the models a new run creates anew.
    private static void ClearLeakedStatics()
    {
        ClearStatic(typeof(States), "onEnterToNewState");
        ClearStatic(typeof(InventoryPools), "m_previewPool");
        ((IDictionary)Field(typeof(DynamicModels.DynamicModelManager), "s_models").GetValue(null)).Clear();
        foreach (var type in typeof(Main).Assembly.GetTypes())
        {
            // Nested types are skipped. Each top-level event type gets its own closed
            // GlobalEventSystem<T>, and so has its own static to clear.
            if (type.Namespace == "Utils.CustomEvents" && !type.IsNested)
            {
                ClearStatic(typeof(GlobalEventSystem.GlobalEventSystem<>).MakeGenericType(type), "EventHappened");
            }
        }
    }

    private static void ClearStatic(Type type, string name)
    {
        Field(type, name).SetValue(null, null);
    }

    private static FieldInfo Field(Type type, string name)
    {
        // A field that is not found gives null here, and the SetValue or cast after it then
        // throws. A renamed field therefore fails every boot.
        return type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
