/*
 * Shows the end-of-round results and counts earned coins up one at a time with a sound. On
 * GameOver it copies each food count, resets the shown counts to zero and fills in the score
 * texts. When the dialog is then enabled in the GameOver state, the iCountCoin coroutine pays one
 * food unit per clip length until every food is counted. Leaving through the menu or reset button
 * calls StopCountingCoinsAndAddAll, which adds all coins not yet counted at once. Start picks
 * which food icon set to show from the selected level index and then hides the dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverDialog : MonoBehaviour
{
    public Text ScoreText;
    public Text HighScoreText;

    public Text[] FoodCountsArr;
    public GameObject[] AllLevelsFoodIconsArr;
    public GameObject[] EftariLevelFoodIconsArr;
    public GameObject[] KhatmLevelFoodIconsArr;
    public GameObject[] AroosiLevelFoodIconsArr;

    private AudioSource _coinAudioSource = null;

    private bool _stopCounting = false;
    /// <summary>
    /// Lets OnEnable start counting only after Start has set up the audio source and the count
    /// array.
    /// </summary>
    private bool started = false;
    private int _currentCountingFoodIndex = 0;
    private int _coinsAfterCounting = 0;
    /// <summary>
    /// Per-food units still to be counted; the copy is decremented, so GameScene's own counts stay
    /// intact for the displayed totals.
    /// </summary>
    private int[] tempFoodCount;

    void Start()
    {
        started = true;
        _coinAudioSource = GetComponent<AudioSource>();

        GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;
        tempFoodCount = new int[FoodCountsArr.Length];

        foreach (GameObject g in AllLevelsFoodIconsArr)
        {
            g.SetActive(false);
        }

        foreach(GameObject g in EftariLevelFoodIconsArr)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in KhatmLevelFoodIconsArr)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in AroosiLevelFoodIconsArr)
        {
            g.SetActive(false);
        }

        // Level indexes 5, 6 and 7 each pick their own icon set, and any other level shows the
        // shared set; every set was hidden first, so exactly one set remains visible.
        if (MainManager.Instance.SelectedLevelIndex == 5)
        {
            foreach (GameObject g in EftariLevelFoodIconsArr)
            {
                g.SetActive(true);
            }
        }

        else if (MainManager.Instance.SelectedLevelIndex == 6)
        {
            foreach (GameObject g in KhatmLevelFoodIconsArr)
            {
                g.SetActive(true);
            }
        }

        else if (MainManager.Instance.SelectedLevelIndex == 7)
        {
            foreach (GameObject g in AroosiLevelFoodIconsArr)
            {
                g.SetActive(true);
            }
        }

        else
        {
            foreach (GameObject g in AllLevelsFoodIconsArr)
            {
                g.SetActive(true);
            }
        }

        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        GameScene.OnGameStateChangeEvent -= GameScene_OnGameStateChangeEvent;
    }

    void OnEnable()
    {
        if (GameScene.CurrentState == GameState.GameOver && started)
        {
            StartCoroutine(iCountCoin());
        }
    }

    private void GameScene_OnGameStateChangeEvent(GameState state)
    {
        if (state == GameState.GameOver)
        {
            _coinsAfterCounting = ShopManager.Instance.CoinCount;

            for (int i = 0; i < FoodCountsArr.Length; i++)
            {
                tempFoodCount[i] = GameScene.Instance.GetFoodCount(i);
                FoodCountsArr[i].text = "0";
                _coinsAfterCounting += (tempFoodCount[i] * GameScene.Instance.FoodCoinsArr[i]);
            }

            ScoreText.text = GameScene.Instance.GetScore().ToString();
            HighScoreText.text = MainManager.Instance.GetHighScore(MainManager.Instance.SelectedLevelIndex).ToString();

            _currentCountingFoodIndex = 0;
        }
    }

    IEnumerator iCountCoin()
    {
        //this coroutine will produce a coin audio effect when coins are counted
        yield return new WaitForSeconds(_coinAudioSource.clip.length);

        if (_stopCounting)
        {
            yield return null;
        }

        // Trace for a food count of 2: the first tick leaves 1 and shows 2 - 1 = 1, the second
        // leaves 0 and shows 2, and the third reaches -1 and moves to the next food without sound
        // or coins, so each food costs one extra wait.
        tempFoodCount[_currentCountingFoodIndex]--;

        if (tempFoodCount[_currentCountingFoodIndex] < 0)
        {
            _currentCountingFoodIndex++;
        }

        else
        {
            _coinAudioSource.Play();

            FoodCountsArr[_currentCountingFoodIndex].text = (GameScene.Instance.GetFoodCount(_currentCountingFoodIndex) - tempFoodCount[_currentCountingFoodIndex]).ToString();

            ShopManager.Instance.CoinCount += GameScene.Instance.FoodCoinsArr[_currentCountingFoodIndex];

            GameScene.Instance.UpdateCoinCountGUI();
        }

        // Each step starts a fresh coroutine, and the chain ends once the index passes the last
        // food.
        if (_currentCountingFoodIndex < tempFoodCount.Length)
        {
            StartCoroutine(iCountCoin());
        }
    }

    public void OnMainMenuBtnClick()
    {
        //client code for back to main button click
        MainManager.Instance.PlayClickAudio();
        // LoadScene finishes later in the frame, so the remaining coins below are still added.
        SceneManager.LoadScene("main");

        StopCountingCoinsAndAddAll();
    }

    public void OnResetBtnClick()
    {
        //client code for reset button click
        MainManager.Instance.PlayClickAudio();
        GameScene.Instance.HideCurrentDialog();
        GameScene.SetState(GameState.StartGame);

        StopCountingCoinsAndAddAll();
    }

    public void StopCountingCoinsAndAddAll()
    {
        _stopCounting = true;

        // The remaining count for each food is exactly the number of units not yet paid, because a
        // displayed unit has already been added; a count that went negative adds nothing. For
        // example, 3 units left at 5 coins each adds 15.
        while (_currentCountingFoodIndex < tempFoodCount.Length)
        {
            for (int i = tempFoodCount[_currentCountingFoodIndex]; i > 0; i--)
            {
                ShopManager.Instance.CoinCount += GameScene.Instance.FoodCoinsArr[_currentCountingFoodIndex];
            }

            _currentCountingFoodIndex++;
        }

        GameScene.Instance.UpdateCoinCountGUI();
    }
}
