using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game on a fresh save folder, as a new player would, and drives it with the start program's commands.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly Commands game;
    protected readonly List<string> log = new List<string>();
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = dir;
        Application.platform = RuntimePlatform.LinuxPlayer;
        UnityEngine.Purchasing.StoreBackend.charge = p => false;
        social.Share.outbox.Clear();
        Debug.output = log.Add;
        UnityEngine.Random.source = new System.Random(1);
        game = new Commands();
    }

    protected Scene scene { get { return game.scene; } }
    protected saveData save { get { return scene.data.saveObj; } }
    protected string Do(params string[] lines)
    {
        string res = string.Empty;
        foreach (var l in lines) res = game.Run(l);
        return res;
    }
    /// <summary>Watches the opening story to its end and closes the panel.</summary>
    protected void FinishOpening() { Do("next", "next", "next", "back"); }

    public void Dispose()
    {
        // no component may have thrown while the test played
        Assert.DoesNotContain(log, l => l.StartsWith("exception"));
        Engine.Reset();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }
}
