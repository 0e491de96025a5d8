/*
 * Keeps app-wide services: a static Instance set in Awake, a black loading overlay faded by
 * Update, ad timing, the click sound, and the high scores and rate flag stored in PlayerPrefs. The
 * fade coroutines only set _fadeIn or _fadeOut, let Update change the alpha for
 * LoadingImageFadeDuration, then pin the alpha. ShowForceVideoAd and the ad-finished callback
 * share _forceVideoAdTime, and the callback opens the matching sub-dialog in whichever scene is
 * present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainManager : MonoBehaviour {
	
	public float LoadingImageFadeDuration;
	public float ForceVideoAdDelay;
	public int NumberOfLevels;
	public Image LoadingOverlayImage;
	public AudioSource ClickAudio;
	public AudioSource PurchaseAudio;
	public string[] PersianDigitsStringArr;
	
	#region hidden parameters
	[HideInInspector]
	public int SelectedLevelIndex;
	#endregion

	private static MainManager _reference = null;
	
	private bool _fadeIn;
	private bool _fadeOut;

	private Color _fadeColor = Color.black;
	private float _fadeSpeed;
	private float _forceVideoAdTime;

	private GameObject _loadingOverlayObj;
	
	public static MainManager Instance {
		get {return _reference;}
	}
	
	private void Awake() {
		_reference = this;
		// This is the alpha change per second; a 0.5 s duration gives 2 per second, reaching full
		// alpha in about 0.5 s.
		_fadeSpeed = 1 / LoadingImageFadeDuration;
		_fadeColor.a = 0;
		LoadingOverlayImage.color = _fadeColor;

		// The earliest Time.time for a forced ad; with a ForceVideoAdDelay of 120 at time 10,
		// nothing is forced before 130.
		_forceVideoAdTime = ForceVideoAdDelay + Time.time;
		
		//cashe some objects
		_loadingOverlayObj = LoadingOverlayImage.gameObject;
	}

	private void Start() {
		AdManager.Instance.CreateBanner();
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	private void Update() {
		if(_fadeIn) {
			_fadeColor.a += _fadeSpeed * Time.deltaTime;
			LoadingOverlayImage.color = _fadeColor;
		} else if(_fadeOut) {
			_fadeColor.a -= _fadeSpeed * Time.deltaTime;
			LoadingOverlayImage.color = _fadeColor;
		}
	}
	
	#region AdManager's methods
	public void AdManager_OnVideoAdFinishedEvent(bool adShown) {
		_forceVideoAdTime = Time.time + ForceVideoAdDelay;
		if(adShown) {//show completed
			//if running in MainScene
			if(MainScene.Instance) {
				MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.VideoAdCompleted);
			}
			
			//if running in GameScene
			if(GameScene.Instance) {
				GameScene.Instance.ShowSubDialog(GameSceneSubDialogs.VideoAdCompleted);
			}
		} else {//adShowen is false
			//if running in MainScene
			if(MainScene.Instance) {
				MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.VideoAdCanceled);
			}
			
			//if running in GameScene
			if(GameScene.Instance) {
				GameScene.Instance.ShowSubDialog(GameSceneSubDialogs.VideoAdCanceled);
			}
		}
	}
	#endregion

	#region ClickAudio method
	public void PlayClickAudio() {
		ClickAudio.Play();
	}
	#endregion
	
	public void AskToQuit() {
		MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.ExitGame);
	}
	
	#region PlayerPrefs methods
	private string highScoreStirng(int levelId) {
		// For level 3 the key is levelScore3; GetHighScore falls back to 0 when nothing is stored.
		return "levelScore" + levelId.ToString();
	}
	
	public void SetHighScore(int levelId, int score) {
		PlayerPrefs.SetInt(highScoreStirng(levelId), score);
	}
	
	public int GetHighScore(int levelId) {
		return PlayerPrefs.GetInt(highScoreStirng(levelId), 0);
	}
	#endregion
	
	#region fade in then load GameScene methods
	public void FadeInThenLoadGameScene() {
		StartCoroutine(iFadeInThenLoadGameScene());
	}
	
	private IEnumerator iFadeInThenLoadGameScene() {
		//first, make loading overlay obj active
		_loadingOverlayObj.SetActive(true);
		//then, fade in
		_fadeIn = true;
		
		yield return new WaitForSeconds(LoadingImageFadeDuration);
		_fadeIn = false;
		// Frame steps can stop short of 1 or pass it, so the alpha is set exactly before the scene
		// loads.
		_fadeColor.a = 1.0f;
		LoadingOverlayImage.color = _fadeColor;
		//finally load the scene
		SceneManager.LoadScene("game");
	}
	#endregion
	
	#region fade slowly to black methods
	public void FadeOut() {
		StartCoroutine(iFadeOut());
	}
	
	private IEnumerator iFadeOut() {
		_fadeOut = true;
		
		yield return new WaitForSeconds(LoadingImageFadeDuration);
		_fadeOut = false;
		_fadeColor.a = 0.0f;
		LoadingOverlayImage.color = _fadeColor;
		
		// The overlay is hidden only after it has faded fully to transparent.
		_loadingOverlayObj.SetActive(false);
	}
	#endregion
	
	public void ShowForceVideoAd() {
		if(Time.time > _forceVideoAdTime) {
			if(AdManager.Instance.IsVideoAvailable()) {
				AdManager.Instance.DisplayVideoAd(true, AdManager_OnVideoAdFinishedEvent);
			} else {
				// With no video, the delay restarts now and a full-screen ad is shown instead: the
				// SytaVel product on a coin flip when it is loaded, otherwise MyAdadBanner's
				// full-screen ad.
				_forceVideoAdTime = Time.time + ForceVideoAdDelay;
				if(Random.value > 0.5f && SytaVel.SytaVelProduct.IsLoaded) {
					SytaVel.SytaVelProduct.ShowProduct(null);
				}else {
					AdManager.Instance.MyAdadBanner.ShowFullScreenAd();
				}
			}
			
			// Either way, the next full-screen ad is prepared a second later.
			StartCoroutine(iPrepareFullScreenAd());
		}
	}
	
	private IEnumerator iPrepareFullScreenAd() {
		yield return new WaitForSeconds(1);
		AdManager.Instance.MyAdadBanner.PrepareFullScreenAd();
	}

	public bool IsRateSubDialogShowed  {
		get {return PlayerPrefs.GetInt(rateString,0) == 1;}
		set {PlayerPrefs.SetInt(rateString,(value)? 1 : 0);}
	}

	private string rateString = "isRated";

}
