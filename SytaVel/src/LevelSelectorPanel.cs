/*
 * A Unity panel that shows each level as either unlocked, with its high score, or locked, with a
 * price label, and handles taps on the level buttons. Start fills the price labels from
 * ShopManager's arrays, refreshes the view and then hides the panel. Tapping an unlocked level
 * stores its index and starts loading the game scene. Tapping a locked level buys it with coins if
 * the balance covers the price; otherwise a dialog is chosen by network reachability. Every
 * per-level array is indexed by level id and needs at least NumberOfLevels entries.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelSelectorPanel : MonoBehaviour {

    /// <summary>
    /// Tint for a locked level's preview; UpdateGUI resets unlocked previews to white.
    /// </summary>
    public Color LockColor;

    public Text AllLevelsPriceText;

    public Text[] PriceTextsArr;
    public Text[] ScoreTextsArr;

    public GameObject[] PriceObjsArr;
    public GameObject[] ScoreObjsArr; 

    public Image[] LevelPreview;

	void Start () {
        for (int i = 0; i < MainManager.Instance.NumberOfLevels; i++)
        {
            PriceTextsArr[i].text = "ﻥﺎﻣﻮﺗ " + ShopManager.Instance.LevelUnlockPricesArr[i] + " ﺎﯾ ﻪﻜﺳ " + ShopManager.Instance.LevelUnlockCoinsArr[i];
        }
        AllLevelsPriceText.text = "ﻥﺎﻣﻮﺗ " + ShopManager.Instance.AllLevelsPrice;
        UpdateGUI();
        // The panel hides itself once its labels are filled.
        gameObject.SetActive(false);
    }

    public void OnLevelBtnClick(int levelId)
    {
        if (ShopManager.Instance.IsLevelUnlocked(levelId))
        {
            selectAndOpenLevel(levelId);
        }
        else
        {
            // Coins are spent only when the balance is at least the level's coin price. For
            // example, 120 coins and a price of 100 leave 20, and the balance is reduced before
            // UnlockLevel runs.
            if (ShopManager.Instance.CoinCount >= ShopManager.Instance.LevelUnlockCoinsArr[levelId])
            {
                ShopManager.Instance.CoinCount -= ShopManager.Instance.LevelUnlockCoinsArr[levelId];
                MainScene.Instance.UpdateCoinCountGUI();
                ShopManager.Instance.UnlockLevel(levelId);
                MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.LevelUnlockedWithCoins);
            }
            else
            {
                // Only carrier data or LAN counts as reachable, and only that branch stores the
                // selected level index.
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    MainManager.Instance.SelectedLevelIndex = levelId;
                    MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.NoCoinGoBazaar);
                }
                else
                {
                    MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.NoInternet);
                }
            }
        }
        // The click sound plays for every outcome, including the unlocked path that starts the
        // scene load.
        MainManager.Instance.PlayClickAudio();
    }

    public void OnComingSoonClick()
    {
        MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.ComingSoon);
    }

    private void selectAndOpenLevel(int levelId)
    {
        MainManager.Instance.SelectedLevelIndex = levelId;
        // Input is disabled before the fade begins, blocking further taps while the scene loads.
        MainScene.Instance.DisableInput();
        MainManager.Instance.FadeInThenLoadGameScene();
    }

    public void OnBackClick()
    {
        MainScene.Instance.ChangePanel(MainScenePanels.Main);
        MainManager.Instance.PlayClickAudio();
    }

    public void OnAllLevelsBtnClick()
    {
        StoreManager.Instance.PurchaseItem("newall");
        MainManager.Instance.PlayClickAudio();
    }
    /// <summary>
    /// Rebuilds each level's view from its lock state: unlocked levels hide the price and show the
    /// stored high score, and locked levels do the reverse.
    /// </summary>
    public void UpdateGUI()
    {
        for (int i = 0; i < MainManager.Instance.NumberOfLevels; i++)
        {
            if (ShopManager.Instance.IsLevelUnlocked(i))
            {
                PriceObjsArr[i].SetActive(false);
                ScoreTextsArr[i].text = MainManager.Instance.GetHighScore(i).ToString();
                ScoreObjsArr[i].SetActive(true);
                LevelPreview[i].color = Color.white;
            }
            else
            {
                ScoreObjsArr[i].SetActive(false);
                PriceObjsArr[i].SetActive(true);
                LevelPreview[i].color = LockColor;
            }
        }
    }
}
