using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as examples/Player does (its Scene and Commands) and drives it with the Player's typed commands.
public static class Game
{
    /// <summary>
    /// Each process gets its own save file, so concurrent test runs never share PlayerPrefs. The
    /// tests share singletons and this file, so they run one at a time.
    /// </summary>
    static Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "HarvestMasterTests-PlayerPrefs-" + Environment.ProcessId + ".json"));
    }

    // A new player: the save wiped, the guide from its first step.
    public static void StartNew()
    {
        Loop.Reset();
        PlayerPrefs.DeleteAll();
        Restart();
    }

    // A new player whose guide is done, so that a restart keeps the farm.
    public static void StartAfterGuide()
    {
        StartNew();
        // The flag is set before the second start, so that start skips the guide.
        Singleton<GameData>.Instance.GuideFront = true;
        Restart();
    }

    // The game closed and started again on the same save.
    public static void Restart()
    {
        Loop.Reset();
        Scene.Setup();
        // One short wait lets start-up run before the scene is read.
        Run("wait 0.1");
    }

    public static string Run(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
        {
            // Outputs are joined so the results of "show" can be searched.
            output += Commands.Run(line);
        }
        return output;
    }

    public static GameObject Find(string path)
    {
        return Commands.Find(path);
    }

    public static bool Exists(string path)
    {
        // Only ArgumentException counts as missing; any other error still fails the test.
        try
        {
            Commands.Find(path);
            return true;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    public static string Text(string path)
    {
        return Commands.Find(path).GetComponent<Text>().text;
    }

    public static GameData Data
    {
        get { return Singleton<GameData>.Instance; }
    }
}
