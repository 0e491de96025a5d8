using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// _myFadeState starts at its default, PreFadeIn, which Update ignores; the fade starts only once
/// the state is set to FadeIn.
/// </summary>
public enum FadeStates { PreFadeIn, FadeIn, FadePause, FadeOut, End}

public class LogoScene : MonoBehaviour
{
	public static LogoScene Instance {
		get { return _reference; }
	}
	
	public float FadeSpeed;
	public float FadePauseDuration;
	public Text SytaVelText;
	
	private Color _logoColor;
	private FadeStates _myFadeState;
	
	private static LogoScene _reference = null;
	
	private float _fadeOutTime;
	
	private void Awake()
	{
		_reference = this;		
		// Starts white and fully transparent, so the fade-in begins from invisible.
		_logoColor = Color.white;
		_logoColor.a = 0;
	}
	
	// Use this for initialization
	private void Start ()
	{
		_myFadeState = FadeStates.FadeIn;
	}
	
	// Update is called once per frame
	private void Update ()
	{
			
		switch(_myFadeState)
		{
			case FadeStates.FadeIn:
				
				// Add to Color.a
				_logoColor.a += FadeSpeed * Time.deltaTime;
						
				// If color reaches full opacity
				if(_logoColor.a > 1)
				{
					_logoColor.a = 1;
					
					// Pause before fade-out
					_fadeOutTime = Time.time + FadePauseDuration;
					_myFadeState = FadeStates.FadePause;
				}
				
				// Applies new color
	            SytaVelText.color = _logoColor;
			break;	
			
			
			case FadeStates.FadePause:
				if(Time.time >= _fadeOutTime)
					_myFadeState = FadeStates.FadeOut;
			break;
			
			
			case FadeStates.FadeOut:
				
				// Subtract from Color.a
				_logoColor.a -= FadeSpeed * Time.deltaTime;
						
				// If color reaches full transparency
				if(_logoColor.a < 0)
				{
					_logoColor.a = 0;
					// The state stays FadeOut after this, so LoadScene can be requested again on
					// following frames until the scene changes.
					SceneManager.LoadScene("main");
				}
				
				// Applies new color
	            SytaVelText.color = _logoColor;
			break;			
		}		
	}
}
