/*
 * Pause dialog with resume and back-to-menu buttons. It hides itself in Start and subscribes to
 * game state changes, but its handler takes no action in any state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseDialog : MonoBehaviour
{

    void Start()
    {
        GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;
        gameObject.SetActive(false);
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
                break;

            case GameState.LooseAndWaitForGameOver:
                break;

            case GameState.GameOver:
                break;
            default:
                break;
        }
    }

    public void OnResumeBtnClick()
    {
        //client code for resume button click
        MainManager.Instance.PlayClickAudio();
        GameScene.Instance.HideCurrentDialog();
        // Resume hides the dialog first and then clears the pause.
        GameScene.Instance.SetPause(false);

    }

    public void OnMainMenuBtnClick()
    {
        //client code for back to menu button click
        MainManager.Instance.PlayClickAudio();
        // Unlike resume, this path records the high score and clears the pause before the main
        // scene replaces the game, without going through GameOver.
        GameScene.Instance.UpdateHighScore();
        GameScene.Instance.SetPause(false);
        SceneManager.LoadScene("main");
    }

}
