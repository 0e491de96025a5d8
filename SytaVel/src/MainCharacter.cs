/*
 * Runs the player's character. Eat-button presses and releases toggle _isEating and drive the Go
 * and GoBack animator parameters, while the callbacks OnFoodGain and OnGoBackEnd report food to
 * GameScene and either repeat the reach or settle to idle. Each moment can play a random line
 * through GameScene, gated by its own chance value. On losing it plays a shame animation that
 * depends on whether it was eating, and StartGame resets the state.
 */
using UnityEngine;

public class MainCharacter : MonoBehaviour {
	
	/// <summary>
	/// These thresholds are compared with Random.value using &lt;, so 0 never plays. Low covers the
	/// eat and food lines, Middle the return-to-idle line, and High the losing line.
	/// </summary>
	public float PlayShortAudioLowChanceValue;
	public float PlayShortAudioMiddleChanceValue;
	public float PlayShortAudioHighChanceValue;
	public GameObject SpeechBoxObj;
	public Animator MyAnimator;
	public AudioClip[] LooseAudioClipsArr;
	public AudioClip[] GoToIdleSuccessfullyAudioClipsArr;
	public AudioClip[] GoForFoodAudioClipsArr;
	public AudioClip[] FirstFoodGainAudioClipsArr;
	public AudioClip[] SecondFoodGainAudioClipsArr;
	public AudioClip[] ThirdFoodGainAudioClipsArr;
	public AudioClip[] EatingAudioCipsArr;

	/// <summary>
	/// True from an eat press until its release or StartGame; it decides between repeating the
	/// reach and returning to idle.
	/// </summary>
	private bool _isEating;
	private GameObject _gameObject;
	
	private AudioSource[] _looseAudioSourcesArr;
	private AudioSource[] _goToIdleSuccessfullyAudioSourcesArr;
	private AudioSource[] _goForFoodAudioSourcesArr;
	private AudioSource[] _firstFoodGainAudioSourcesArr;
	private AudioSource[] _secondFoodGainAudioSourcesArr;
	private AudioSource[] _thirdFoodGainAudioSourcesArr;
	private AudioSource[] _eatingAudioSourceArr;
	
	private void Awake() {
		_gameObject = gameObject;

		SpeechBoxObj.SetActive(false);
	}
	
	private void Start() {
		#region Add audio sources
		// Audio sources are built in Start, after Awake. Each clip gets its own AudioSource on
		// this object with playOnAwake off.
		_looseAudioSourcesArr = new AudioSource[LooseAudioClipsArr.Length];
		for(int a=0;a<_looseAudioSourcesArr.Length;a++) {
			_looseAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_looseAudioSourcesArr[a].clip = LooseAudioClipsArr[a];
			_looseAudioSourcesArr[a].playOnAwake = false;
		}
		
		_goToIdleSuccessfullyAudioSourcesArr = new AudioSource[GoToIdleSuccessfullyAudioClipsArr.Length];
		for(int a=0;a<_goToIdleSuccessfullyAudioSourcesArr.Length;a++) {
			_goToIdleSuccessfullyAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_goToIdleSuccessfullyAudioSourcesArr[a].clip = GoToIdleSuccessfullyAudioClipsArr[a];
			_goToIdleSuccessfullyAudioSourcesArr[a].playOnAwake = false;
		}
		
		_goForFoodAudioSourcesArr = new AudioSource[GoForFoodAudioClipsArr.Length];
		for(int a=0;a<_goForFoodAudioSourcesArr.Length;a++) {
			_goForFoodAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_goForFoodAudioSourcesArr[a].clip = GoForFoodAudioClipsArr[a];
			_goForFoodAudioSourcesArr[a].playOnAwake = false;
		}
		
		_firstFoodGainAudioSourcesArr = new AudioSource[FirstFoodGainAudioClipsArr.Length];
		for(int a=0;a<_firstFoodGainAudioSourcesArr.Length;a++) {
			_firstFoodGainAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_firstFoodGainAudioSourcesArr[a].clip = FirstFoodGainAudioClipsArr[a];
			_firstFoodGainAudioSourcesArr[a].playOnAwake = false;
		}
		
		_secondFoodGainAudioSourcesArr = new AudioSource[SecondFoodGainAudioClipsArr.Length];
		for(int a=0;a<_secondFoodGainAudioSourcesArr.Length;a++) {
			_secondFoodGainAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_secondFoodGainAudioSourcesArr[a].clip = SecondFoodGainAudioClipsArr[a];
			_secondFoodGainAudioSourcesArr[a].playOnAwake = false;
		}
		
		_thirdFoodGainAudioSourcesArr = new AudioSource[ThirdFoodGainAudioClipsArr.Length];
		for(int a=0;a<_thirdFoodGainAudioSourcesArr.Length;a++) {
			_thirdFoodGainAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_thirdFoodGainAudioSourcesArr[a].clip = ThirdFoodGainAudioClipsArr[a];
			_thirdFoodGainAudioSourcesArr[a].playOnAwake = false;
		}
		
		#region eating audio source
		_eatingAudioSourceArr = new AudioSource[EatingAudioCipsArr.Length];
		for(int a=0;a<_eatingAudioSourceArr.Length;a++) {
			_eatingAudioSourceArr[a] = _gameObject.AddComponent<AudioSource>();
			_eatingAudioSourceArr[a].clip = EatingAudioCipsArr[a];
			_eatingAudioSourceArr[a].playOnAwake = false;
		}
		#endregion
		#endregion

		GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;
	}
	
	private void OnDestroy() {
		GameScene.OnGameStateChangeEvent -= GameScene_OnGameStateChangeEvent;
	}

	private void GameScene_OnGameStateChangeEvent(GameState state) {
		switch(state) {
			case GameState.StartGame:
				_isEating = false;
				_gameObject.SetActive(false);
				_gameObject.SetActive(true);
				break;
			case GameState.LooseAndWaitForGameOver:
				// Shame is used while eating and ShortShame otherwise. Both GameScene audio
				// channels are stopped before the optional losing line, which plays after 0.5 s.
				MyAnimator.SetTrigger(_isEating? "Shame" : "ShortShame");
				GameScene.Instance.StopShortAudioSource();
				GameScene.Instance.StopLongConversationAudioSource();
				if(Random.value < PlayShortAudioHighChanceValue)
					GameScene.Instance.PlayShortAudioSource(_looseAudioSourcesArr[Random.Range(0, _looseAudioSourcesArr.Length)], 0.5f, SpeechBoxObj);
				break;
			case GameState.GameOver:
				break;
		}
	}

	public void OnFoodGain(int foodIndex) {
		// GameScene is told first; then an eating sound plays directly on its own source, outside
		// the GameScene short-audio calls.
		GameScene.Instance.FoodGained(foodIndex);
		
		// Eating audio
		_eatingAudioSourceArr[Random.Range(0, _eatingAudioSourceArr.Length)].Play();
		// A foodIndex of 0, 1 or 2 picks the first, second or third food lines; any other index
		// plays only the eating sound.
		switch(foodIndex) {
			case 0:
				if(Random.value < PlayShortAudioLowChanceValue)
					GameScene.Instance.PlayShortAudioSource(_firstFoodGainAudioSourcesArr[Random.Range(0, _firstFoodGainAudioSourcesArr.Length)], 0, SpeechBoxObj);
				break;
			case 1:
				if(Random.value < PlayShortAudioLowChanceValue)
					GameScene.Instance.PlayShortAudioSource(_secondFoodGainAudioSourcesArr[Random.Range(0, _secondFoodGainAudioSourcesArr.Length)], 0, SpeechBoxObj);
				break;
			case 2:
				if(Random.value < PlayShortAudioLowChanceValue)
					GameScene.Instance.PlayShortAudioSource(_thirdFoodGainAudioSourcesArr[Random.Range(0, _thirdFoodGainAudioSourcesArr.Length)], 0, SpeechBoxObj);
				break;
		}
	}

	public void OnGoBackEnd() {
		// If the button was pressed again during the return, _isEating is true and the reach
		// restarts instead of going idle.
		if(_isEating) {
			playGoAnim();
		} else {
			if(Random.value < PlayShortAudioMiddleChanceValue)
				GameScene.Instance.PlayShortAudioSource(_goToIdleSuccessfullyAudioSourcesArr[Random.Range(0, _goToIdleSuccessfullyAudioSourcesArr.Length)], 0, SpeechBoxObj);
			// Clears any queued GoBack trigger and sets Go to 0.
			MyAnimator.ResetTrigger("GoBack");
			MyAnimator.SetInteger("Go", 0);
		}
	}

	public void OnEatButtonEvent(bool pressed) {
		if(pressed) {
			// The _isEating guards ignore repeated presses or releases, so each press is paired
			// with one release.
			if(_isEating)
				return;
			if(Random.value < PlayShortAudioLowChanceValue)
				GameScene.Instance.PlayShortAudioSource(_goForFoodAudioSourcesArr[Random.Range(0, _goForFoodAudioSourcesArr.Length)], 0.0f, SpeechBoxObj);
			_isEating = true;
			playGoAnim();
		} else {
			if(!_isEating)
				return;
			_isEating = false;
			MyAnimator.SetTrigger("GoBack");
		}
	}

	private void playGoAnim() {
		// Integer Random.Range excludes the upper bound, so Go becomes 1, 2, 3 or 4, never the 0
		// that OnGoBackEnd sets.
		MyAnimator.SetInteger("Go", Random.Range(1, 5));
	}

	public bool IsEating() {
		return _isEating;
	}
}
