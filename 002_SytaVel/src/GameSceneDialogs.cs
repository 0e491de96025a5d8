using UnityEngine;
using UnityEngine.UI;


public enum GameSceneDialogs
{
    Pause,
    GameOver
}
