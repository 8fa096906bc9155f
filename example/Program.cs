using System.IO;
using UnityEngine;

// The host part: a scene holding the start, run for two seconds of frames.
public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        Directory.CreateDirectory(Application.persistentDataPath);
        new GameObject("Main").AddComponent<global::Main>();
        PlayerLoop.RunFrames(120, 1f / 60f);
        PlayerLoop.Quit();
    }
}
