/*
 * Checks the promotion of other games: reading a games list from a file URL, saving posters under
 * the data folder and reusing them, and showing one game on the OtherGamesScreen. Each test gets
 * its own temp folder, made in the constructor and deleted in Dispose. Each test passes
 * GAME_GAMES_URL and GAME_DATA to Play.Start, so both the list and the saved posters live in that
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using SytaVel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrossPromotionTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "promotion-" + Guid.NewGuid().ToString("N"));

    public CrossPromotionTests() { Directory.CreateDirectory(folder); }
    public void Dispose() { Directory.Delete(folder, true); }

    string data { get { return "GAME_DATA=" + Path.Combine(folder, "data"); } }
    /// <summary>
    /// Saved posters go in data/SytaVel under their own file name.
    /// </summary>
    string saved(string poster) { return Path.Combine(folder, "data", "SytaVel", poster); }

    // A games list in this folder, and a blank poster (a PNG header of its size) for each entry's poster.
    string list(params string[] lines)
    {
        for (int i = 2; i < lines.Length; i++)
            if (lines[i].StartsWith("file://") && lines[i].EndsWith(".png"))
            {
                var header = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 16, 0, 0, 0, 9 };
                File.WriteAllBytes(lines[i].Substring("file://".Length), header);
            }
        File.WriteAllLines(Path.Combine(folder, "games.txt"), lines);
        return "GAME_GAMES_URL=file://" + Path.Combine(folder, "games.txt");
    }

    string poster(string name) { return "file://" + Path.Combine(folder, name); }

    [Fact]
    public void AfterAGameOverWithNoVideoAnotherGameIsShownWithItsPosterAndLinks()
    {
        // The full form of an entry: name, id, poster URL, store link, button text and an empty
        // end line.
        Play.Start(list("Another game", "com.Company.AnotherGame", poster("another.png"), "https://store.example/another", "Download", ""), data, "GAME_AD_AVAILABLE=no");
        Play.Do("MainPanel OnPlayClick", "Level0 OnLevelBtnClick 0", "wait 1");
        // The screen does not come up on every game over. So the test loses rounds, each after a
        // 60 s wait, up to ten times until the screen appears.
        for (int round = 0; round < 10 && !Play.Shown("OtherGamesScreen(Clone)"); round++)
        {
            if (round > 0) Play.Do("GameOverDialog OnResetBtnClick");
            Play.Do("wait 60");
            Play.LoseRound();
        }
        Assert.Equal("another.png", Play.Find("Poster").GetComponent<Image>().sprite.name);
        // The list's button text is expected to be shown reversed.
        Assert.Equal("daolnwoD", Play.Text("DownloadText"));
        Play.Do("DownloadBtn DownloadButton_Click");
        Assert.EndsWith("[open url] https://store.example/another\n", Play.Output);
        Play.Do("BackBtn GoBackButton_Click");
        Assert.Null(Play.Find("OtherGamesScreen(Clone)"));
    }

    [Fact]
    public void TheListReadsBothFormsOfEntryAndAnEarlyEndAndThePostersAreKeptOnDisk()
    {
        // Ready is the full form. Soon ends with * in place of the button text and end line. Cut
        // stops right after its id.
        var games = list("Ready", "ready.id", poster("ready.png"), "https://store.example/ready", "Get", "",
            "Soon", "soon.id", poster("soon.png"), "https://store.example/soon", "*",
            "Cut", "cut.id");
        Play.Start(games, data);
        var read = Play.Find("SytaVelProduct").GetComponent<SytaVelProduct>().Games;
        Assert.Equal(new[] { "ready.id", "soon.id", "cut.id" }, read.Select(g => g.id));
        // Both short forms are still read: as unavailable, and with no button text.
        Assert.Equal(new[] { true, false, false }, read.Select(g => g.isAvailable));
        Assert.Equal("Get", read[0].buttonText);
        Assert.Null(read[1].buttonText);
        Assert.True(SytaVelProduct.IsLoaded);
        Assert.True(File.Exists(saved("ready.png")) && File.Exists(saved("soon.png")));
        Assert.Equal(2, Play.Count("fetched from internet"));

        File.Delete(Path.Combine(folder, "ready.png"));
        // The second run finds both posters in the saved copies, even though ready.png is gone
        // from its source, so the list still loads.
        Play.Start(games, data);
        Assert.Equal(2, Play.Count("fetched from local disk"));
        Assert.True(SytaVelProduct.IsLoaded);

        // A missing list leaves IsLoaded false and puts nothing in EngineHost.Exceptions.
        Play.Start("GAME_GAMES_URL=file://" + Path.Combine(folder, "missing.txt"), data);
        Assert.False(SytaVelProduct.IsLoaded);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ThisGameIsLeftOutAndTheLeastSeenGameComesNext()
    {
        // The middle entry's id differs from this game's id only in letter case. It is still left
        // out: its poster is not saved, and it does not come up in six showings.
        Play.Start(list("One", "one.id", poster("one.png"), "https://store.example/one", "*",
            "This game", "COM.Company.PersianProductName", poster("this.png"), "https://store.example/this", "Get", "",
            "Two", "two.id", poster("two.png"), "https://store.example/two", "*"), data);
        Assert.False(File.Exists(saved("this.png")));
        var shown = Enumerable.Range(0, 6).Select(i =>
        {
            SytaVelProduct.ShowProduct(null);
            Play.Do("wait 0.1");
            // Entries in the * form are shown with no download button.
            Assert.False(Play.Shown("DownloadBtn"));
            var id = OtherGamesSceneController.game.id;
            Play.Do("BackBtn GoBackButton_Click");
            return id;
        }).ToList();
        // Each pair of showings holds both games once, as showing the least-seen game next would
        // give.
        for (int i = 0; i < 6; i += 2) Assert.Equal(new[] { "one.id", "two.id" }, shown.Skip(i).Take(2).OrderBy(id => id));
    }
}
