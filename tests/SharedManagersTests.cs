/*
 * Exercises the shared components on their own, without a running game: each test resets the
 * engine host, builds bare game objects, sets their fields by hand, and then checks positions,
 * texts or the engine output log. Pool is driven through a Fish subclass that records what Ready
 * received. PortalManager is built through a helper that sets the static MyPortal, which each
 * portal test restores to Bazaar so that other tests see the same value.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharedManagersTests
{
    /// <summary>
    /// Fish that keeps the arguments of its last Ready call and returns itself, so a test can see
    /// what Pool.Ready passed on.
    /// </summary>
    public class Plate : Fish
    {
        public object[] Served;
        public override Fish Ready(params object[] arg) { Served = arg; return this; }
    }

    [Fact]
    public void PoolMakesItsObjectsInactiveHandsOutFreeOnesAndFreesThemAll()
    {
        EngineHost.Reset();
        var prefab = EngineHost.Prefab(() => { var go = new GameObject("Plate"); go.AddComponent<Plate>(); return go; }).GetComponent<Plate>();
        var holder = new GameObject("Plates");
        // The holder stays inactive while Pool is added, so Unity does not run the pool's setup
        // callbacks until activation, after the prefab and size are set.
        holder.SetActive(false);
        var pool = holder.AddComponent<Pool>();
        pool.FishPrefab = prefab;
        pool.MaxObject = 2;
        holder.SetActive(true);
        // With MaxObject 2 the pool has made two child plates, both free and inactive.
        var plates = Enumerable.Range(0, 2).Select(i => holder.transform.GetChild(i).GetComponent<Plate>()).ToArray();
        Assert.All(plates, p => Assert.True(p.Free && !p.gameObject.activeSelf));

        // Ready hands out free plates in child order, passes its arguments to the plate and
        // activates it. Once both are taken, a third call returns null and logs a warning naming
        // the pool.
        var first = (Plate)pool.Ready("rice", 2);
        Assert.Same(plates[0], first);
        Assert.Equal(new object[] { "rice", 2 }, first.Served);
        Assert.True(!first.Free && first.gameObject.activeSelf);
        Assert.Same(plates[1], pool.Ready());
        Assert.Null(pool.Ready());
        Assert.EndsWith("warning: There is no free Fish Plates (Plates)\n", EngineHost.Output.ToString());

        // FreePool frees and deactivates every plate, and the prefab itself was never activated.
        pool.FreePool();
        Assert.All(plates, p => Assert.True(p.Free && !p.gameObject.activeSelf));
        Assert.False(prefab.gameObject.activeInHierarchy);
    }

    [Theory]
    [InlineData(Anchors.Left, 0, 2)]
    [InlineData(Anchors.Right, 20, 2)]
    [InlineData(Anchors.Up, 1, 25)]
    [InlineData(Anchors.Down, 1, 15)]
    public void CameraAnchorMovesItsObjectToTheChosenEdgeOfTheView(Anchors anchor, float x, float y)
    {
        EngineHost.Reset();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        // Orthographic size 5 gives a half height of 5, and aspect 2 gives a half width of 10,
        // around the camera at (10, 20). Left puts x at 10 - 10 = 0 and Right at 20, keeping y =
        // 2. Up puts y at 25 and Down at 15, keeping x = 1. z stays 0.
        camera.orthographicSize = 5;
        camera.aspect = 2;
        camera.transform.position = new Vector3(10, 20, -10);
        var anchored = new GameObject("Anchored").AddComponent<CameraAnchor>();
        anchored.transform.position = new Vector3(1, 2, 0);
        anchored.TargetCamera = camera;
        anchored.MyAnchor = anchor;
        EngineHost.Frame(Host.FrameTime);
        Assert.Equal(new Vector3(x, y, 0), anchored.transform.position);
    }

    [Fact]
    public void LoggerPrintsEachMessageAndAddsItToEveryLiveOnScreenText()
    {
        EngineHost.Reset();
        // Each Logger owns a GUIText child. A message goes to the output log, with the context
        // object's name in parentheses when one is given, and is appended after a newline to the
        // text of every live Logger.
        var first = new GameObject("Log1").AddComponent<Logger>();
        var second = new GameObject("Log2").AddComponent<Logger>();
        Logger.Log("dinner", first);
        Logger.LogWarning("cold");
        Logger.LogError("spilled", second);
        Assert.EndsWith("log: dinner (Log1)\nwarning: cold\nerror: spilled (Log2)\n", EngineHost.Output.ToString());
        Assert.Equal("\ndinner\ncold\nspilled", first.transform.GetChild(0).GetComponent<GUIText>().text);

        var secondText = second.transform.GetChild(0).GetComponent<GUIText>();
        // Once the second logger is destroyed its text stops changing, the first still receives
        // "late", and the destroyed context is printed without a name.
        UnityEngine.Object.DestroyImmediate(second.gameObject);
        Logger.LogWarning("late", second);
        Assert.EndsWith("warning: late\n", EngineHost.Output.ToString());
        Assert.Equal("\ndinner\ncold\nspilled", secondText.text);
        Assert.EndsWith("\nlate", first.transform.GetChild(0).GetComponent<GUIText>().text);
    }

    /// <summary>
    /// Resets the engine and sets the static portal before the manager is created, with fixed names
    /// so that the expected store links can be spelled out.
    /// </summary>
    static PortalManager portal(PortalNames name)
    {
        EngineHost.Reset();
        PortalManager.MyPortal = name;
        var manager = new GameObject("Portal").AddComponent<PortalManager>();
        manager.iOSDeveloperName = "dev";
        manager.AndroidPublisherName = "publisher";
        manager.BazaarDeveloperId = "7";
        return manager;
    }

    [Theory]
    [InlineData(PortalNames.Apple, "itms-apps://itunes.com/apps/dev", null)]
    [InlineData(PortalNames.Play, "market://search?q=pub:\"publisher\"", "[open url] market://details?id=com.Company.EnglishProductName")]
    [InlineData(PortalNames.Bazaar, "bazaar://collection?slug=by_author&aid=7", "currentActivity.startActivity(android.content.Intent)")]
    [InlineData(PortalNames.PlayBazaar, "market://search?q=pub:\"publisher\"", "[open url] market://details?id=com.Company.PersianProductName")]
    public void EachPortalOpensItsOwnMoreGamesAndRatePages(PortalNames name, string moreGames, string rate)
    {
        try
        {
            // More-games opens the portal's own search link. The rate page opens a market details
            // link for Play and PlayBazaar, starts an Android activity for Bazaar, and writes
            // nothing for Apple.
            var manager = portal(name);
            manager.OpenMoreGames();
            Assert.Equal("[open url] " + moreGames + "\n", EngineHost.Output.ToString());
            // Clearing the output keeps the rate-page check apart from the more-games link.
            EngineHost.Output.Clear();
            manager.OpenRatePage();
            if (rate == null) Assert.Equal("", EngineHost.Output.ToString());
            else Assert.EndsWith(rate + "\n", EngineHost.Output.ToString());
        }
        finally { PortalManager.MyPortal = PortalNames.Bazaar; }
    }

    [Fact]
    public void FacebookPageAndTheIOSIdFollowTheirFields()
    {
        var manager = portal(PortalNames.Bazaar);
        manager.FacebookPage = "https://www.facebook.com/dinner";
        manager.OpenFacebookPage();
        Assert.Equal("[open url] https://www.facebook.com/dinner\n", EngineHost.Output.ToString());
        // GetIOSId switches to the paid id when IsPaidVersion is set.
        Assert.Equal("iOS id", manager.GetIOSId());
        manager.IsPaidVersion = true;
        Assert.Equal("iOS paid id", manager.GetIOSId());
    }

    [Fact]
    public void AGameIsReleasedOnAppleAfterItsDayOnBazaarByItsFlagAndOnPlayAlways()
    {
        try
        {
            // DateTime ticks are 100 ns, so dividing by 864,000,000,000 gives whole days since
            // year 1, the unit of AppleReleaseDay.
            int today = (int)(DateTime.Now.Ticks / 864000000000);
            var apple = portal(PortalNames.Apple);
            // On Apple a game counts as released only after its release day: today fails and
            // yesterday passes.
            apple.AppleReleaseDay = today;
            Assert.False(apple.IsGameReleased());
            apple.AppleReleaseDay = today - 1;
            Assert.True(apple.IsGameReleased());

            // On Bazaar release follows IsBazaarReleasedVersion, while both Play portals are
            // always released.
            var bazaar = portal(PortalNames.Bazaar);
            Assert.False(bazaar.IsGameReleased());
            bazaar.IsBazaarReleasedVersion = true;
            Assert.True(bazaar.IsGameReleased());

            Assert.True(portal(PortalNames.Play).IsGameReleased());
            Assert.True(portal(PortalNames.PlayBazaar).IsGameReleased());
        }
        finally { PortalManager.MyPortal = PortalNames.Bazaar; }
    }
}
