/*
 * Shows or hides the in-game eat and pause buttons as the game state changes, and forwards eat and
 * pause input to the game scene. It subscribes to the static state event in Start and unsubscribes
 * in OnDestroy.
 */
using UnityEngine;

public class GameGuiPanel : MonoBehaviour
{

    public GameObject PauseBtnObj;
    public GameObject EatBtnObj;

    public Animator LearningTextAnimator = null;

    void Start()
    {
        GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;

        LearningTextAnimator.Play(0);
    }

    void OnDestroy()
    {
        GameScene.OnGameStateChangeEvent -= GameScene_OnGameStateChangeEvent;
    }

    private void GameScene_OnGameStateChangeEvent(GameState state)
    {
        switch (state)
        {
            case GameState.StartGame:
                EatBtnObj.SetActive(true);
                PauseBtnObj.SetActive(true);
                break;

            // After a loss both buttons stay hidden until the next StartGame shows them again.
            case GameState.LooseAndWaitForGameOver:
                EatBtnObj.SetActive(false);
                PauseBtnObj.SetActive(false);
                break;

            case GameState.GameOver:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The pressed flag is passed straight through, so press and release both reach the game scene.
    /// </summary>
    public void OnEatButtonEvent(bool pressed)
    {
        GameScene.Instance.OnEatButtonEvent(pressed);
    }

    public void OnPauseClick()
    {
        MainManager.Instance.PlayClickAudio();
        GameScene.Instance.ShowDialog(GameSceneDialogs.Pause);
        // The dialog is shown before the pause is set.
        GameScene.Instance.SetPause(true);
    }
}
