/*
 * Handles the main menu buttons: panel switches, sub-dialogs, video ads, credits, rating, more
 * games, quitting, and a one-time coin reward for opening each of two social links. Each reward is
 * guarded by a ShopManager flag, so the coins are granted once and the free-coins label stays
 * hidden afterwards, both at startup and right after claiming.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour
{
    public GameObject TelegramFreeCoinsTextObj;
    public GameObject InstagramFreeCoinsTextObj;

    public Text TelegramFreeCoinsText2;
    public Text InstagramFreeCoinsText2;

    void Start()
    {
        // Hides the labels for rewards that were already claimed.
        if (ShopManager.Instance.DidGetTelegramCoins)
        {
            TelegramFreeCoinsTextObj.SetActive(false);
        }

        if (ShopManager.Instance.DidGetInstagramCoins)
        {
            InstagramFreeCoinsTextObj.SetActive(false);
        }

        // The fixed prefix is followed by the configured reward amount.
        TelegramFreeCoinsText2.text = "ﻥﺎﮕﯾﺍﺭ ﻪﻜﺳ " + ShopManager.Instance.TelegramCoins;
        InstagramFreeCoinsText2.text = "ﻥﺎﮕﯾﺍﺭ ﻪﻜﺳ " + ShopManager.Instance.InstagramCoins; 
    }

	public void OnPlayClick ()
	{
        //client code for play button click
        MainScene.Instance.ChangePanel(MainScenePanels.LevelSelector);
		MainManager.Instance.PlayClickAudio ();
	}
    public void OnDialogsBtnClick()
    {
        //client code for dialogs button click
        MainScene.Instance.ChangePanel(MainScenePanels.Dialogs);
        MainManager.Instance.PlayClickAudio();
    }

    public void OnVideoAdClick()
    {
        //client code for video ad button click
        MainManager.Instance.PlayClickAudio();
        // The video path needs either a local-area or a carrier connection to be reported;
        // otherwise the no-internet dialog is shown.
        if ((Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)||(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork))
        {
            // The ask dialog appears only when a video is available; otherwise the user is told
            // there is none.
            if (AdManager.Instance.IsVideoAvailable())
            {
                MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.VideoAdAsk);
            }
            else
            {
                MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.NoVideoAvailable);
            }
        }
        else
        {
            MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.NoInternet);
        }
    }

    public void OnTelegramClick()
    {
        //client code for telegram button click
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL("tg://resolve?domain=sample_channel");

            // Coins are granted on the first click only, as soon as the link is opened. The flag
            // is set first, and later clicks just open the link.
            if (!ShopManager.Instance.DidGetTelegramCoins)
            {
                ShopManager.Instance.DidGetTelegramCoins = true;
                TelegramFreeCoinsTextObj.SetActive(false);
                ShopManager.Instance.CoinCount += ShopManager.Instance.TelegramCoins;
                MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.TelegramCoins);
            }
        }

        else
        {
            MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.NoInternet);
        }
    }

    public void OnInstagramClick()
    {
        //client code for instagram button click
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL("instagram://user?username=sample.account");

            // Same one-time reward flow as the other link, using its own flag and amount.
            if (!ShopManager.Instance.DidGetInstagramCoins)
            {
                ShopManager.Instance.DidGetInstagramCoins = true;
                InstagramFreeCoinsTextObj.SetActive(false);
                ShopManager.Instance.CoinCount += ShopManager.Instance.InstagramCoins;
                MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.InstagramCoins);
            }
        }

        else
        {
            MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.NoInternet);
        }
    }

    public void OnCreditsClick()
    {
        MainScene.Instance.ShowDialog(MainSceneDialogs.Credits);
        MainManager.Instance.PlayClickAudio();
    }

    public void OnMoreGamesBtnClick()
    {
        //client code for more games button click

        PortalManager.Instance.OpenMoreGames();
    }

    public void OnLearningBtnClick()
    {
        //client code for learning button click
        MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.AskToShowLearning);
    }

    public void OnRateClick()
    {
        //client code for rate button click
        PortalManager.Instance.OpenRatePage();
    }

    public void OnExitClick()
    {
        MainManager.Instance.AskToQuit();
        MainManager.Instance.PlayClickAudio();
       
    }
}
