// Plays the game as a player does: from the start, through the host's own scenes and tap command.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>A new run of the game, from its start to the menu, with these settings ("NAME=value").
    /// The games list is a missing file unless a setting names one, so that no test reads the network.</summary>
    public static void Start(params string[] settings)
    {
        foreach (var setting in new[] { "GAME_NETWORK", "GAME_AD_AVAILABLE", "GAME_AD_WATCHED", "GAME_DATA" })
            Environment.SetEnvironmentVariable(setting, null);
        Environment.SetEnvironmentVariable("GAME_GAMES_URL", "file://" + System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no-games-list.txt"));
        foreach (var setting in settings)
            Environment.SetEnvironmentVariable(setting.Split('=')[0], setting.Split('=')[1]);
        EngineHost.Reset();
        UnityEngine.Random.InitState(7);
        ManagersLoader.InitOnce = false;
        Host.Start();
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.True(Host.Command(command), "refused: " + command);
    }

    public static GameObject Find(string name) { return Host.Find(name); }
    public static bool Shown(string name) { var go = Host.Find(name); return go != null && go.activeInHierarchy; }
    public static string Text(string name) { return Host.Find(name).GetComponent<Text>().text; }
    public static string Output { get { return EngineHost.Output.ToString(); } }
    public static int Count(string text) { return Output.Split(text).Length - 1; }

    /// <summary>Eats in a round until somebody looks, and waits for the game over dialog.</summary>
    public static void LoseRound()
    {
        Do("EatBtn OnEatButtonEvent true");
        for (int i = 0; i < 600 && !Shown("GameOverDialog"); i++) Do("wait 0.05");
        Do("wait 0.1");
    }

    /// <summary>The open sub-dialog's first line, or null when none is open.</summary>
    public static string Dialog
    {
        get { return Shown("SubDialogWindow") ? Text("MessageLine1Top") + Text("MessageLine1Center") : null; }
    }
}

/// <summary>The first line of each sub-dialog that the tests look for, as the scenes write it.</summary>
public static class Says
{
    public const string VideoAdAsk = "ﻭ ﺪﯿﻨﯿﺒﺑ ﯽﺗﺎﻐﯿﻠﺒﺗ ﻢﻠﯿﻓ ﺪﯾﺭﺍﺩ ﺖﺳﻭﺩ";
    public const string NoVideoAvailable = ".ﺖﺴﯿﻧ ﻩﺩﺎﻣﺁ ﯽﺗﺎﻐﯿﻠﺒﺗ ىﻮﺋﺪﯾﻭ ﭻﯿﻫ";
    public const string VideoAdCanceled = "ﺪﯾﺎﺑ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ";
    public const string VideoAdCompleted = ".ﺪﺷ ﺖﻓﺎﯾﺭﺩ ﻩﺰﯾﺎﺟ ﻪﻜﺳ ";
    public const string PurchaseCompleted = ".ﺪﺷ ﻡﺎﺠﻧﺍ ﺖﯿﻘﻓﻮﻣ ﺎﺑ ﺪﯾﺮﺧ";
    public const string ExitGame = "؟ﺪﯾﻮﺷ ﯽﻣ ﺝﺭﺎﺧ ىﺯﺎﺑ ﺯﺍ";
    public const string LevelUnlockedWithCoins = ".ﺪﺷ ﺩﺍﺯﺁ ﻪﻠﺣﺮﻣ ﻦﯾﺍ";
    public const string Rate = "ﺩﺭﻮﻣ ﺭﺩ ﻥﻮﺗﺮﻈﻧ";
    public const string TelegramCoins = ".ﺪﺷ ﺖﻓﺎﯾﺭﺩ ﻥﺎﮕﯾﺍﺭ ﻪﻜﺳ ";
    public const string NoInternet = ".ﺪﯿﺘﺴﯿﻧ ﻞﺼﺘﻣ ﺖﻧﺮﺘﻨﯾﺍ ﻪﺑ ﺎﻤﺷ";
    public const string NoCoinGoBazaar = ".ﺪﯾﺭﺍﺪﻧ ﻪﻠﺣﺮﻣ ﻥﺩﺮﻛ ﺯﺎﺑ ىﺍﺮﺑ ﯽﻓﺎﻛ ﻪﻜﺳ";
}
