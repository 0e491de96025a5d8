/*
 * Walks the main menu through Play: switching panels, outside links, the exit question, the rate
 * prompt, one-time free coins for following a channel, the level selector with its prices and
 * unlocks, and the dialogs player with its packs. A false result from Host.Command marks a refused
 * tap. Tests assert it to show what is blocked, such as a button behind an open dialog or on a
 * hidden pack.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuSwitchesPanelsOpensCreditsLinksAndAsksBeforeQuitting()
    {
        Play.Start();
        Play.Do("MainPanel OnPlayClick");
        Assert.True(Play.Shown("LevelSelectorPanel"));
        Assert.False(Play.Shown("MainPanel"));
        Play.Do("LevelSelectorPanel OnBackClick", "MainPanel OnDialogsBtnClick");
        Assert.True(Play.Shown("DialogsPanel"));
        Play.Do("DialogsPanel OnBackClick", "MainPanel OnCreditsClick");
        Assert.True(Play.Shown("CreditsDialog"));
        // While the credits are open, taps on the menu behind them are refused.
        Assert.False(Host.Command("MainPanel OnPlayClick"));
        Play.Do("CreditsDialog OnRetrunClick");
        Assert.False(Play.Shown("CreditsDialog"));

        Play.Do("MainPanel OnLearningBtnClick", "YesBtn OnPositiveButtonClick");
        Assert.Contains("[open url] http://www.aparat.com/v/WKoUA", Play.Output);
        Play.Do("MainPanel OnMoreGamesBtnClick");
        Assert.Contains("[open url] bazaar://collection?slug=by_author&aid=sample_developer", Play.Output);
        Play.Do("MainPanel OnRateClick");
        // Rating goes through an Android intent with the store's details link for the game's id.
        Assert.Contains("setData(android.net.Uri.parse(bazaar://details?id=com.Company.PersianProductName))", Play.Output);
        Assert.Contains("currentActivity.startActivity(android.content.Intent)", Play.Output);

        Play.Do("MainPanel OnExitClick");
        Assert.Equal(Says.ExitGame, Play.Dialog);
        // NoBtn closes the question without quitting; YesBtn, on a second ask, sets QuitRequested.
        Play.Do("NoBtn OnNegetiveButtonClick");
        Assert.False(EngineHost.QuitRequested);
        Play.Do("MainPanel OnExitClick", "YesBtn OnPositiveButtonClick");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void RateIsAskedOnceOnAReturnToTheMenuAfterThirtySecondsOfPlay()
    {
        Play.Start();
        // Going back to the menu after more than 30 s of play brings up the rate question.
        Play.Do("MainPanel OnPlayClick", "LevelSelectorPanel OnLevelBtnClick 0", "wait 31", "PauseBtn OnPauseClick", "PauseDialog OnMainMenuBtnClick", "wait 0.1");
        Assert.Equal(Says.Rate, Play.Dialog);
        Play.Do("YesBtn OnPositiveButtonClick");
        Assert.Contains("bazaar://details?id=com.Company.PersianProductName", Play.Output);
        // A second return, after only 2 s of play and after the player has already accepted, shows
        // no dialog.
        Play.Do("MainPanel OnPlayClick", "LevelSelectorPanel OnLevelBtnClick 0", "wait 2", "PauseBtn OnPauseClick", "PauseDialog OnMainMenuBtnClick", "wait 0.1");
        Assert.Null(Play.Dialog);
    }

    [Fact]
    public void FreeCoinsOpenTheLinkAndAreGivenOnceAndOnlyOnline()
    {
        Play.Start();
        // The first tap opens the channel, grants 50 coins and hides its button. A later tap, once
        // the dialog is closed, opens no dialog and adds no coins.
        Play.Do("MainPanel OnTelegramClick");
        Assert.Contains("[open url] tg://resolve?domain=sample_channel", Play.Output);
        Assert.Equal(Says.TelegramCoins + "50", Play.Dialog);
        Assert.False(Play.Shown("TelegramFreeCoins"));
        Play.Do("OkBtn OnPositiveButtonClick", "MainPanel OnTelegramClick");
        Assert.Equal("50", Play.Text("CoinCount"));
        Assert.Equal(50, ShopManager.Instance.CoinCount);
        Assert.Null(Play.Dialog);

        // Offline, the other channel's tap only gives the no-internet dialog: its button stays, no
        // link opens and the coins stay at 50.
        Environment.SetEnvironmentVariable("GAME_NETWORK", "none");
        Play.Do("MainPanel OnInstagramClick");
        Assert.Equal(Says.NoInternet, Play.Dialog);
        Assert.True(Play.Shown("InstagramFreeCoins"));
        Assert.DoesNotContain("instagram://", Play.Output);
        Assert.Equal(50, ShopManager.Instance.CoinCount);
    }

    [Fact]
    public void LevelSelectorShowsScoresAndPricesUnlocksWithCoinsAndOpensTheLevel()
    {
        Play.Start();
        // Level 1 gets a high score of 70 and the player gets 160 coins. Level 1 then shows no
        // price, while level 3 does.
        MainManager.Instance.SetHighScore(1, 70);
        ShopManager.Instance.CoinCount = 160;
        Play.Do("MainPanel OnPlayClick");
        Assert.False(Play.Shown("Price#1"));
        Assert.Equal("ﻥﺎﻣﻮﺗ 1000 ﺎﯾ ﻪﻜﺳ 150", Play.Text("PriceText#3"));
        Assert.True(Play.Shown("Price#3"));

        // Unlocking level 3 takes 150 coins: 160 - 150 leaves 10 on the counter.
        Play.Do("Level3 OnLevelBtnClick 3");
        Assert.Equal(Says.LevelUnlockedWithCoins, Play.Dialog);
        Assert.Equal("10", Play.Text("CoinCount"));
        Play.Do("OkBtn OnPositiveButtonClick");
        Assert.False(Play.Shown("Price#3"));
        Assert.Equal("70", Play.Text("HighScoreText#1"));
        Assert.Equal(Color.white, Play.Find("Preview#3").GetComponent<Image>().color);

        Environment.SetEnvironmentVariable("GAME_NETWORK", "none");
        // Offline, level 4 is not unlocked. After the dialog closes, the unlocked level 3 opens,
        // and from then on the selector refuses taps such as level 2.
        Play.Do("Level4 OnLevelBtnClick 4");
        Assert.Equal(Says.NoInternet, Play.Dialog);
        Assert.False(ShopManager.Instance.IsLevelUnlocked(4));
        Play.Do("OkBtn OnPositiveButtonClick", "Level3 OnLevelBtnClick 3");
        Assert.False(Host.Command("Level2 OnLevelBtnClick 2"));
        Play.Do("wait 1");
        // One second later the game scene and level3 are loaded next to the kept-objects scene,
        // and 3 is the selected index.
        Assert.Equal(new[] { "game", "level3", "DontDestroyOnLoad" }, EngineHost.LoadedScenes.Select(s => s.name));
        Assert.Equal(3, MainManager.Instance.SelectedLevelIndex);
    }

    [Fact]
    public void DialogsPlayerLaysOutPacksPlaysFreeClipsAndNotLockedOnes()
    {
        Play.Start();
        Play.Do("MainPanel OnDialogsBtnClick");
        // At start only the first pack is shown, with no previous-pack button.
        Assert.True(Play.Shown("pack0"));
        Assert.False(Play.Shown("pack1"));
        Assert.False(Play.Shown("PrevPackBtn"));
        Play.Do("DialogBtn(Clone)#1 OnClick");
        Assert.Contains("[audio] dialog1", Play.Output);
        // Tapping clip 5 plays nothing, and its button is gray; clip 3's button is white.
        Play.Do("DialogBtn(Clone)#5 OnClick");
        Assert.DoesNotContain("[audio] dialog5", Play.Output);
        Assert.Equal(Color.gray, Play.Find("DialogBtn(Clone)#5").GetComponent<Image>().color);
        Assert.Equal(Color.white, Play.Find("DialogBtn(Clone)#3").GetComponent<Image>().color);

        Play.Do("NextPackBtn OnNextLevelPackClick");
        Assert.True(Play.Shown("pack1"));
        Assert.False(Play.Shown("NextPackBtn"));
        // While the second pack is shown, the first pack's buttons are hidden and refuse taps.
        Assert.False(Host.Command("DialogBtn(Clone)#1 OnClick"));
        Play.Do("PrevPackBtn OnPrevLevelPackClick");
        Assert.True(Play.Shown("pack0"));
    }

    [Fact]
    public void DialogPacksHoldTheClipsInOrderCenteredOnTheirGrid()
    {
        Play.Start();
        var packs = new[] { Play.Find("pack0").transform, Play.Find("pack1").transform };
        // Ten clips are split 6 and 4 between the two packs, in index order 0 to 9.
        Assert.Equal(new[] { 6, 4 }, packs.Select(p => p.childCount));
        var buttons = packs.SelectMany(p => Enumerable.Range(0, p.childCount).Select(p.GetChild)).Select(t => t.GetComponent<DialogAudioBtn>()).ToArray();
        Assert.Equal(Enumerable.Range(0, 10), buttons.Select(b => b.AudioClipIndex));
        // The buttons are placed in three columns 120 apart and rows 100 apart, centered on 0.
        // Button 0 is at (-120, 50) and button 5 ends the first pack at (120, -50). Button 7, the
        // second in pack 1, sits at (0, 50).
        Assert.Equal(new Vector3(-120, 50, 0), buttons[0].transform.localPosition);
        Assert.Equal(new Vector3(120, -50, 0), buttons[5].transform.localPosition);
        Assert.Equal(new Vector3(0, 50, 0), buttons[7].transform.localPosition);
    }
}
