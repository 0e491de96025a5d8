/*
 * Controls one relative who is either watching or busy, setting animation triggers and choosing
 * speech when GameScene calls Look or Busy. Awake builds AudioSources for each clip group, and
 * Start registers with GameScene. The busy-2 flag links the two calls: Busy may set it for
 * Heshmat, and the next Look then plays a disconnect line instead of the normal look. Look can
 * also start a long two-person conversation and return its length to the caller.
 */
using UnityEngine;

public class Looker : MonoBehaviour {
	public delegate void OnGoBusy(Looker looker);
	/// <summary>
	/// Raised at the start of every Busy call, carrying the looker that went busy.
	/// </summary>
	public static event OnGoBusy OnGoBusyEvent;
	public bool IsHeshmat;
	public bool IsGrandpa;
	public float MinBusyAudioDelay;
	public float MaxBusyAudioDelay;
	public float BusyAudioChance;
	public float GrandpaAudioChance;
	public GameObject SpeechBoxObj;
	public GameObject SecondPersonSpeechBoxObj;
	public Animator MyAnimator;
	public AudioClip[] BusyAudioClipsArr;
	public AudioClip[] LongConversationAudioClipsArr;
	public AudioClip[] HeshmatDisconnectAudioClipsArr;
	public AudioClip[] HeshmatTellAudioClipsArr;
	public AudioClip[] GrandpaAudioClipsArr;

	#region hiden parameters
	/// <summary>
	/// Set from SpeechBoxObj in Awake and hidden in the Inspector, so it holds a value only after
	/// this Awake has run.
	/// </summary>
	[HideInInspector]
	public Transform SpeechBoxTransform;
	#endregion
	private GameObject _gameObject;
	private AudioSource[] _busyAudioSourcesArr;
	private AudioSource[] _longConversationAudioSourceArr;
	private AudioSource[] _heshmatDisconnectAudioSourcesArr;
	private AudioSource[] _heshmatTellAudioSourcesArr;
	private AudioSource[] _grandpaAudioSourcesArr;
	/// <summary>
	/// Only a Heshmat looker can set this true, through the busy-2 path of Busy; the next Look,
	/// Busy or StartGame clears it.
	/// </summary>
	private bool _isHeshmatBusy2;

	private void Awake() {
		_gameObject = gameObject;
		SpeechBoxTransform = SpeechBoxObj.transform;
		
		#region Add audio sources
		_busyAudioSourcesArr = new AudioSource[BusyAudioClipsArr.Length];
		for(int a=0;a<_busyAudioSourcesArr.Length;a++) {
			_busyAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_busyAudioSourcesArr[a].clip = BusyAudioClipsArr[a];
			_busyAudioSourcesArr[a].playOnAwake = false;
		}
		
		_longConversationAudioSourceArr = new AudioSource[LongConversationAudioClipsArr.Length];
		for(int a=0;a<_longConversationAudioSourceArr.Length;a++) {
			_longConversationAudioSourceArr[a] = _gameObject.AddComponent<AudioSource>();
			_longConversationAudioSourceArr[a].clip = LongConversationAudioClipsArr[a];
			_longConversationAudioSourceArr[a].playOnAwake = false;
		}
		
		#region heshmat's audio source
		_heshmatDisconnectAudioSourcesArr = new AudioSource[HeshmatDisconnectAudioClipsArr.Length];
		for(int a=0;a<_heshmatDisconnectAudioSourcesArr.Length;a++) {
			_heshmatDisconnectAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_heshmatDisconnectAudioSourcesArr[a].clip = HeshmatDisconnectAudioClipsArr[a];
			_heshmatDisconnectAudioSourcesArr[a].playOnAwake = false;
		}
		
		_heshmatTellAudioSourcesArr = new AudioSource[HeshmatTellAudioClipsArr.Length];
		for(int a=0;a<_heshmatTellAudioSourcesArr.Length;a++) {
			_heshmatTellAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_heshmatTellAudioSourcesArr[a].clip = HeshmatTellAudioClipsArr[a];
			_heshmatTellAudioSourcesArr[a].playOnAwake = false;
		}
		#endregion
		
		#region grandpa's audio source
		// Only the grandpa clip group is null-checked; when it is null, the source array stays
		// null and Look skips grandpa audio.
		if(GrandpaAudioClipsArr != null) {
			_grandpaAudioSourcesArr = new AudioSource[GrandpaAudioClipsArr.Length];
			for(int a=0;a<_grandpaAudioSourcesArr.Length;a++) {
				_grandpaAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
				_grandpaAudioSourcesArr[a].clip = GrandpaAudioClipsArr[a];
				_grandpaAudioSourcesArr[a].playOnAwake = false;
			}
		}
		#endregion
		#endregion
		
		SpeechBoxObj.SetActive(false);
	}

	private void Start() {
		GameScene.Instance.AddToLookers(this);
		
		GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;
	}
	
	private void OnDestroy() {
		GameScene.OnGameStateChangeEvent -= GameScene_OnGameStateChangeEvent;
	}
	
	private void GameScene_OnGameStateChangeEvent(GameState state) {
		switch(state) {
			case GameState.StartGame:
				// The flag is cleared before the object is cycled, so a new round starts with the
				// ordinary look and busy behaviour.
				_isHeshmatBusy2 = false;
				_gameObject.SetActive(false);
				_gameObject.SetActive(true);
				break;
			case GameState.LooseAndWaitForGameOver:
				break;
			case GameState.GameOver:
				break;
		}
	}
	
	/// <summary>
	/// Returns the chosen long-conversation clip length in seconds, for example 12.5 for a 12.5 s
	/// clip. It returns -1 when no long conversation started, which includes the busy-2 and grandpa
	/// paths.
	/// </summary>
	public float Look(bool playLongConversation) {
		if(IsHeshmat && _isHeshmatBusy2) {
			_isHeshmatBusy2 = false;
			
			MyAnimator.SetTrigger("GoLook2");
			// Any current short line is stopped so the disconnect line replaces it.
			GameScene.Instance.StopShortAudioSource();
			GameScene.Instance.PlayShortAudioSource(_heshmatDisconnectAudioSourcesArr[Random.Range(0, _heshmatDisconnectAudioSourcesArr.Length)], 0.0f, SpeechBoxObj);
		} else {
			MyAnimator.SetTrigger("GoLook");
			
			if(IsGrandpa) {
				if(Random.value <= GrandpaAudioChance && _grandpaAudioSourcesArr != null)
					GameScene.Instance.PlayShortAudioSource(_grandpaAudioSourcesArr[Random.Range(0, _grandpaAudioSourcesArr.Length)], 0.5f, SpeechBoxObj);
			} else if(playLongConversation && !GameScene.Instance.IsLongConversationPlayed() && _longConversationAudioSourceArr.Length > 0) {
				// The long conversation plays only when the caller asks for it, GameScene reports
				// none played yet, and clips exist. The short line is stopped first, then a random
				// clip plays with both speech boxes.
				GameScene.Instance.StopShortAudioSource();
				int index = Random.Range(0, _longConversationAudioSourceArr.Length);
				GameScene.Instance.PlayLongConversation(_longConversationAudioSourceArr[index], 0.0f, SpeechBoxObj, SecondPersonSpeechBoxObj);
				return _longConversationAudioSourceArr[index].clip.length;
			}
		}
		return -1.0f;
	}

	public void Busy() {
		if(OnGoBusyEvent != null)
			OnGoBusyEvent(this);

		// Heshmat takes the busy-2 path with a 0.2 chance, stopping both the short line and any
		// long conversation before telling.
		if(IsHeshmat && Random.value <= 0.2f) {//heshmat is busy 2
			_isHeshmatBusy2 = true;
			
			MyAnimator.SetTrigger("GoBusy2");
			GameScene.Instance.StopShortAudioSource();
			GameScene.Instance.StopLongConversationAudioSource();
			GameScene.Instance.PlayShortAudioSource(_heshmatTellAudioSourcesArr[Random.Range(0, _heshmatTellAudioSourcesArr.Length)], 0.0f, SpeechBoxObj);
		} else {
			_isHeshmatBusy2 = false;
			
			MyAnimator.SetTrigger("GoBusy");
			// The length check avoids indexing an empty array; the delay is drawn between
			// MinBusyAudioDelay and MaxBusyAudioDelay seconds.
			if(_busyAudioSourcesArr.Length > 0 && Random.value <= BusyAudioChance)
				GameScene.Instance.PlayShortAudioSource(_busyAudioSourcesArr[Random.Range(0, _busyAudioSourcesArr.Length)], Random.Range(MinBusyAudioDelay, MaxBusyAudioDelay), SpeechBoxObj);
		}
	}

	public bool IsHeshmatBusy2() {
		return _isHeshmatBusy2;
	}
	
}
