using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh through the host, as `dotnet run --project example` does.
public static class Game
{
    public static void Start(string scene = "HomeScene")
    {
        Reset();
        Host.Start(scene);
    }

    // A fresh engine, managers and English texts, with nothing saved.
    public static void Reset()
    {
        EngineLoop.Reset();
        foreach (var type in typeof(UIManager).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>)))
            type.BaseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        LTLocalization.LanguageType = SystemLanguage.English;
    }

    public static string Run(params string[] commands) => string.Join("\n", commands.Select(Host.Run));

    // What the stand-ins print (sounds, ads, logs) while the commands run.
    public static string Printed(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Run(commands); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static bool Shown(string path) => GameObject.Find("Canvas/" + path) != null;
    public static string Text(string path) => GameObject.Find("Canvas/" + path).GetComponent<Text>().text;
    public static Profile Player => StrategyGameData.Instance.profile;
}
