/*
 * Plays whole rounds through Play.Do, whose steps either call a named handler on a scene object or
 * move game time on with "wait". It then checks the game state, on-screen texts, animator triggers
 * and saved high scores. Every round starts through StartRound, which opens level 0 from the menu.
 * The expected scores fit food 0 worth 10, food 1 worth 20 and food 2 worth 30: foods 0 and 2 give
 * 40, and foods 0, 0 and 2 give 50.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Starts the game, enters level 0 and waits a second, after which the round must be in
    /// StartGame; the other round tests build on this state.
    /// </summary>
    static void StartRound()
    {
        Play.Start();
        Play.Do("MainPanel OnPlayClick", "LevelSelectorPanel OnLevelBtnClick 0", "wait 1");
        Assert.Equal(GameState.StartGame, GameScene.CurrentState);
    }

    [Fact]
    public void EatingWhileNobodyLooksScoresAndBeingCaughtLosesAndKeepsTheHighScore()
    {
        StartRound();
        // Holding the eat button and gaining one food 1 gives 20 points, shown both as the score
        // and as a "+20" popup.
        Play.Do("EatBtn OnEatButtonEvent true", "MainCharacter(Clone) OnFoodGain 1");
        Assert.Equal("20", Play.Text("Score"));
        Assert.Equal("+20", Play.Text("FoodScoreText"));
        // Waiting 4.5 seconds while eating gets the character caught. The round enters its losing
        // state, hides the eat button and fires Shame, and it has already saved 20 as level 0's
        // high score before the game over dialog shows a second later.
        Play.Do("wait 4.5");
        Assert.Equal(GameState.LooseAndWaitForGameOver, GameScene.CurrentState);
        Assert.True(Play.Shown("ExclamationMark"));
        Assert.False(Play.Shown("EatBtn"));
        Assert.Contains("Shame", Play.Find("MainCharacter(Clone)").GetComponent<Animator>().Triggers);
        Assert.Equal(20, MainManager.Instance.GetHighScore(0));
        Play.Do("wait 1");
        Assert.True(Play.Shown("GameOverDialog"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RelativesTakeTurnsLookingAndWhileHeshmatIsBusyTheOtherLooksThreeTimes()
    {
        StartRound();
        var haji = Play.Find("Haji").GetComponent<Animator>();
        var heshmat = Play.Find("Heshmat").GetComponent<Animator>();
        var last = new Dictionary<Animator, string>();
        var looks = new List<string>();
        bool channelChanged = false, facesTurned = false;
        // Steps one frame at a time so that each new trigger on the two relatives' animators is
        // seen in the frame it is set.
        for (int frame = 0; frame < 600 * 60; frame++)
        {
            EngineHost.Frame(Host.FrameTime);
            // An animator counts as acting in a frame only when its newest trigger differs from
            // the one recorded for it, so a trigger left in place is not counted twice.
            var lookers = new[] { haji, heshmat }.Where(a => a.Triggers.Count > 0 && a.Triggers.Last() != (last.TryGetValue(a, out var was) ? was : null)).ToList();
            foreach (var a in lookers) last[a] = a.Triggers.Last();
            var looking = lookers.Where(a => a.Triggers.Last().StartsWith("GoLook")).Select(a => a == haji ? "Haji" : "Heshmat:" + a.Triggers.Last());
            // A new GoBusy2 on the second relative is logged as a marker, and looks seen in the
            // same frame are joined with "+".
            if (heshmat.Triggers.LastOrDefault() == "GoBusy2" && lookers.Contains(heshmat)) looks.Add("Heshmat busy");
            if (looking.Any()) looks.Add(string.Join("+", looking));
            channelChanged |= Play.Shown("Channel1");
            facesTurned |= Play.Find("Aunt").GetComponent<Animator>().Triggers.Contains("LookLeft");
        }
        Assert.True(channelChanged && facesTurned);
        // Joining with spaces and splitting on the marker gives one list of looks per busy period.
        // Text before the first marker is skipped, and the last period is left out below because
        // the frame limit can cut it short.
        var periods = string.Join(" ", looks).Split("Heshmat busy").Skip(1).Select(p => p.Trim().Split(' ')).ToList();
        Assert.NotEmpty(periods);
        foreach (var period in periods.Take(periods.Count - 1))
        {
            // Within each full period the first relative may look alone at most three times, and
            // the look after that run must end with the second relative's GoLook2.
            var alone = period.TakeWhile(look => look == "Haji").Count();
            Assert.True(alone <= 3, string.Join(" ", period));
            Assert.StartsWith("Heshmat:GoLook2", period[alone].Split('+').Last());
        }
        // At least one period must reach that limit exactly: three lone looks, then GoLook2.
        Assert.Contains(periods.Take(periods.Count - 1), period => period.Take(4).SequenceEqual(new[] { "Haji", "Haji", "Haji", "Heshmat:GoLook2" }));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PauseStopsGameTimeAndMainMenuKeepsTheHighScoreUnpaused()
    {
        StartRound();
        // Pausing must set the time scale to 0, so ten seconds of waiting leave the round in
        // StartGame instead of getting the character caught.
        Play.Do("EatBtn OnEatButtonEvent true", "MainCharacter(Clone) OnFoodGain 0", "PauseBtn OnPauseClick");
        Assert.True(Play.Shown("PauseDialog"));
        Assert.Equal(0, Time.timeScale);
        Play.Do("wait 10");
        Assert.Equal(GameState.StartGame, GameScene.CurrentState);
        Play.Do("PauseDialog OnResumeBtnClick");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Shown("PauseDialog"));
        // Food 2 after food 0 raises the score to 40. Leaving through the main menu from the pause
        // dialog must restore time scale 1 and still save that score.
        Play.Do("MainCharacter(Clone) OnFoodGain 2", "PauseBtn OnPauseClick", "PauseDialog OnMainMenuBtnClick");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(40, MainManager.Instance.GetHighScore(0));
        Assert.True(Play.Shown("MainPanel"));
    }

    static void LoseWithFood()
    {
        StartRound();
        Play.Do("EatBtn OnEatButtonEvent true", "MainCharacter(Clone) OnFoodGain 0", "MainCharacter(Clone) OnFoodGain 0", "MainCharacter(Clone) OnFoodGain 2");
        // Waits in 0.05-second steps, at most 600 of them, until the game over dialog appears; its
        // food count starts at 0 because it counts up.
        for (int i = 0; i < 600 && !Play.Shown("GameOverDialog"); i++) Play.Do("wait 0.05");
        Assert.Equal("0", Play.Text("FoodCount0"));
    }

    [Fact]
    public void GameOverCountsEachFoodsCoinsAndResetStartsANewRound()
    {
        LoseWithFood();
        Assert.Equal("50", Play.Text("ScoreText"));
        Assert.Equal("50", Play.Text("HighScoreText"));
        // A quarter second in, the first food line and the coin total read 1. Two seconds later
        // the counts read 2, 0 and 1 for foods 0 to 2, with 5 coins and three coin sounds,
        // matching the three foods eaten.
        Play.Do("wait 0.25");
        Assert.Equal("1", Play.Text("FoodCount0"));
        Assert.Equal("1", Play.Text("CoinCount"));
        Play.Do("wait 2");
        Assert.Equal(new[] { "2", "0", "1" }, new[] { 0, 1, 2 }.Select(i => Play.Text("FoodCount" + i)));
        Assert.Equal("5", Play.Text("CoinCount"));
        Assert.Equal(3, Play.Output.Split("[audio] coin").Length - 1);

        // Reset hides the dialog and starts a fresh round with score 0, keeping the 5 counted
        // coins.
        Play.Do("GameOverDialog OnResetBtnClick");
        Assert.False(Play.Shown("GameOverDialog"));
        Assert.True(Play.Shown("EatBtn"));
        Assert.Equal("0", Play.Text("Score"));
        Assert.Equal(5, ShopManager.Instance.CoinCount);
    }

    [Fact]
    public void CoinsNotYetCountedAreAddedOnceWhenTheDialogIsLeft()
    {
        LoseWithFood();
        // Leaving the dialog after its count has finished must not add the 5 coins a second time.
        Play.Do("GameOverDialog OnResetBtnClick", "wait 3");
        Assert.Equal(5, ShopManager.Instance.CoinCount);

        // One food 1 and six seconds of waiting end the round. Leaving at once through the main
        // menu still adds the coins the dialog has not yet counted, so 5 + 2 = 7.
        Play.Do("EatBtn OnEatButtonEvent true", "MainCharacter(Clone) OnFoodGain 1", "wait 6");
        Assert.True(Play.Shown("GameOverDialog"));
        Play.Do("GameOverDialog OnMainMenuBtnClick", "wait 1");
        Assert.Equal(7, ShopManager.Instance.CoinCount);
        Assert.Equal("7", Play.Text("CoinCount"));
    }
}
