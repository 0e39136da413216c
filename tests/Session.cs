using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on user data a test writes, and reads what it shows.</summary>
public static class Session
{
    public const string Returning = "<TutorialPlayed>true</TutorialPlayed><isGDPRArea>0</isGDPRArea>";

    /// <summary>Boots on a new data folder holding the given UserPref fields, runs into scene.</summary>
    public static string Start(string userPrefFields = Returning, string scene = "Home", string gameInProgress = null, float run = 0.2f)
    {
        foreach (var type in typeof(GameData).Assembly.GetTypes())
            type.GetField("_singleInstance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "UserPref.xml"), "<UserPref>" + userPrefFields + "</UserPref>");
        if (gameInProgress != null) File.WriteAllText(Path.Combine(dir, "GameInProgress.txt"), gameInProgress);
        Scenes.Boot(dir);
        if (scene != "Home") SceneManager.LoadScene(scene);
        EngineLoop.Run(run);
        return dir;
    }

    public static UserPref Pref { get { return GameData.SingleInstance.CurrentUserPref; } }
    public static UserPref Saved { get { return new IOManager().LoadUserPref(); } }

    public static GameObject Named(string name) { return Scenes.Named(name); }

    public static string Text(GameObject go) { return go.GetComponent<Text>().text; }

    /// <summary>SendMessage as a wired button or the host's call command does, then 0.1 s of frames.</summary>
    public static void Call(string objectName, string method, object argument = null)
    {
        if (argument == null) Named(objectName).SendMessage(method); else Named(objectName).SendMessage(method, argument);
        EngineLoop.Run(0.1f);
    }

    /// <summary>What the game prints (logs and the stand-ins' records) while the action runs.</summary>
    public static string Output(Action action)
    {
        var saved = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(saved); }
        return writer.ToString();
    }
}
