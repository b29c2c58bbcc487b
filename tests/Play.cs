using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHost;
using Xunit;

/// <summary>Starts the game as Program.cs does, with a fresh data folder and the log captured.</summary>
public static class Play
{
    public static StringWriter Log;
    public static string DataPath;

    public static void Begin(string scene = "Startup", string adsResult = null)
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("ADS_RESULT", adsResult);
        Console.SetError(Log = new StringWriter());
        R3.DontDestroyObject.dontDestroyObjects.Clear();
        Assert.True(Program.Begin(scene));
    }

    public static GameCommon Common => GameObject.Find("GameCommon").GetComponent<GameCommon>();
    public static PlayerData Data => Common.playerData;

    /// <summary>Types the commands and returns the screen dump after the last, lines of a text joined.</summary>
    public static string Do(params string[] commands)
    {
        foreach (string command in commands) Assert.True(Program.Execute(command));
        return Engine.Dump().Replace("\\n", "");
    }

    public static string Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Settle();
        Assert.Equal(scene, Engine.Scene);
        return Engine.Dump().Replace("\\n", "");
    }
}
