/*
 * Runs a family member's reaction when GameScene calls SetFace: after a random wait or an
 * occasional complaint line, it fires a look trigger on the Animator. Awake builds one AudioSource
 * per complaint clip, Start registers with GameScene, and StartGame resets the object.
 */
using UnityEngine;
using System.Collections;

public class Family : MonoBehaviour {
	
	public bool IsAroos;
	public float ComplaintAudioChance;
	public GameObject SpeechBoxObj;
	public AudioClip[] ComplaintAudioClips;

	private GameObject _gameObject;
	private Animator _animator;
	private AudioSource[] _complaintAudioSourcesArr;

	private void Awake() {
		_animator = GetComponent<Animator>();
		_gameObject = gameObject;

		#region add audio sources
		_complaintAudioSourcesArr = new AudioSource[ComplaintAudioClips.Length];
		for(int a=0;a<_complaintAudioSourcesArr.Length;a++) {
			_complaintAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_complaintAudioSourcesArr[a].clip = ComplaintAudioClips[a];
			_complaintAudioSourcesArr[a].playOnAwake = false;
		}
		#endregion
		SpeechBoxObj.SetActive(false);
	}
	
	private void Start() {
		GameScene.Instance.AddToFamilies(this);
		
		GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;
	}
	
	private void OnDestroy() {
		GameScene.OnGameStateChangeEvent -= GameScene_OnGameStateChangeEvent;
	}

	/// <summary>
	/// Turning the object off and on at StartGame stops any pending iSetFace coroutine and re-runs
	/// its enable callbacks for the new round.
	/// </summary>
	private void GameScene_OnGameStateChangeEvent(GameState state) {
		switch(state) {
			case GameState.StartGame:
				_gameObject.SetActive(false);
				_gameObject.SetActive(true);
				break;
			case GameState.LooseAndWaitForGameOver:
				break;
			case GameState.GameOver:
				break;
		}
	}
	
	public void SetFace(bool right) {
		StartCoroutine(iSetFace(right));
	}
	
	private IEnumerator iSetFace(bool right) {
		if(right) {
			// Random.value lies in [0,1], so a ComplaintAudioChance of 0.3 plays a complaint about
			// 30% of the time; that path waits one frame, the other waits 0 to 2 seconds.
			if(Random.value <= ComplaintAudioChance) {
				GameScene.Instance.PlayShortAudioSource(_complaintAudioSourcesArr[Random.Range(0, _complaintAudioSourcesArr.Length)], 0.1f, SpeechBoxObj);
				yield return null;
			} else {
				yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));
			}
			
			// IsAroos members keep the timing and audio but never turn.
			if(!IsAroos)
				_animator.SetTrigger("LookRight");
		} else {
			yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));
			
			if(!IsAroos)
				_animator.SetTrigger("LookLeft");
		}
	}
}
