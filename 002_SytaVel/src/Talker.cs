using UnityEngine;
using UnityEngine.UI;

public enum FadeStates
{
	FadeIn,
	FadePause,
	FadeOut
}

public class Talker : MonoBehaviour 
{
}
