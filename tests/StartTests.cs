/*
 * Starts the game from its first scene and checks that the logo text fades in. It then checks that
 * about three seconds later the main menu shows 0 coins, that only the managers object and its
 * loader are kept in the DontDestroyOnLoad scene, and that no exception was raised.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheLogoFadesInAndLeadsToTheMenuWithTheManagersKept()
    {
        Play.Start();
        Assert.Contains("LogoText \"SytaVel\" alpha 0.5\n", Play.Output);
        Assert.InRange(Time.time, 3, 3.2);
        Assert.True(Play.Shown("MainPanel"));
        Assert.Equal("0", Play.Text("CoinCount"));
        var kept = EngineHost.LoadedScenes.Single(s => s.name == "DontDestroyOnLoad").GetRootGameObjects();
        Assert.Equal(new[] { "Managers(Clone)", "ManagersLoader" }, kept.Select(go => go.name));
        Assert.Empty(EngineHost.Exceptions);
    }
}
