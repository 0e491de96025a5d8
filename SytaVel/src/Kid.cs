/*
 * Plays random idle lines for a kid in an endless loop: each pass waits a random delay, hands one
 * clip to GameScene with this kid's speech box, then starts the next pass. Game-state changes
 * restart the loop at StartGame and halt it on losing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Kid : MonoBehaviour {
	
	public float MinAudioDelay;
	public float MaxAudioDelay;
	public GameObject SpeechBoxObj;
	public AudioClip[] IdleAudioClips;

	private AudioSource[] _idleAudioSourcesArr;
	private GameObject _gameObject;

	private void Awake() {
		_gameObject = gameObject;
		
		#region Add audio sources
		_idleAudioSourcesArr = new AudioSource[IdleAudioClips.Length];
		for(int a=0;a<_idleAudioSourcesArr.Length;a++) {
			_idleAudioSourcesArr[a] = _gameObject.AddComponent<AudioSource>();
			_idleAudioSourcesArr[a].clip = IdleAudioClips[a];
			_idleAudioSourcesArr[a].playOnAwake = false;
		}
		#endregion
		SpeechBoxObj.SetActive(false);
	}
	
	private void Start() {
		StartCoroutine(iPlayIdleAudio());
		
		GameScene.OnGameStateChangeEvent += GameScene_OnGameStateChangeEvent;
	}
	
	private void OnDestroy() {
		GameScene.OnGameStateChangeEvent -= GameScene_OnGameStateChangeEvent;
	}
	
	private void GameScene_OnGameStateChangeEvent(GameState state) {
		switch(state) {
			case GameState.StartGame:
				StartCoroutine(iPlayIdleAudio());
				break;
			case GameState.LooseAndWaitForGameOver:
				// StopAllCoroutines ends the idle chain, because each pass continues only by
				// starting a new coroutine.
				StopAllCoroutines();
				break;
			case GameState.GameOver:
				break;
		}
	}
	
	private IEnumerator iPlayIdleAudio() {
		// Both bounds are floats, so a MinAudioDelay of 3 and a MaxAudioDelay of 8 give a wait
		// anywhere from 3 to 8 seconds.
		yield return new WaitForSeconds(Random.Range(MinAudioDelay, MaxAudioDelay));
		GameScene.Instance.PlayShortAudioSource(_idleAudioSourcesArr[Random.Range(0, _idleAudioSourcesArr.Length)], 0.0f, SpeechBoxObj);
		StartCoroutine(iPlayIdleAudio());
	}
}
