using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for one test: saves in a folder of its own, the example's scenes, and the trace kept.
/// </summary>
public sealed class Play : IDisposable
{
    readonly StringWriter m_Trace = new StringWriter();
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(int mapLevel = 1)
    {
        Scenes.Register();
        Engine.output = m_Trace;
        Engine.Reset(m_Folder);
        BasePageManager.sharedData.Clear();
        PluginManager.Instance.SetPaidForTest(false);
        if (mapLevel > 1)
        {
            UnlockManager.instance.SetMapLevel(mapLevel);
        }
    }

    public string Trace => m_Trace.ToString();

    /// <summary>The game started anew on the same saves.</summary>
    public void Restart() => Engine.Reset(m_Folder);

    public void Load(string scene, float seconds = 0)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Run(seconds);
    }

    public void Do(string line) => Program.Run(line);

    public GameObject this[string path] => Engine.Find(path);

    public void Dispose()
    {
        Engine.Reset(m_Folder);
        Engine.output = Console.Out;
        if (Directory.Exists(m_Folder))
        {
            Directory.Delete(m_Folder, true);
        }
    }
}
