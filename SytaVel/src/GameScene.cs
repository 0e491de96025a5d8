/*
 * Runs one round of a game in which the player eats while lookers periodically turn to watch, and
 * being caught eating ends the round. Awake caches components and allocates fixed arrays. Start
 * spawns a character prefab chosen by the selected level, subscribes to events and additively
 * loads that level before broadcasting StartGame. The static SetState notifies every subscriber,
 * and the handler here resets the round and starts a chain in which iWaitThenLook and
 * iWaitThenBusy each start the other. Counters captured by each coroutine let superseded ones
 * detect that and stop acting, and the class also manages raycaster focus, dialogs and speech-box
 * audio.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Unknown is only the initial value of _currentState; the handler below reacts to StartGame,
/// LooseAndWaitForGameOver and GameOver.
/// </summary>
public enum GameState { Unknown, StartGame, GameGUI, LooseAndWaitForGameOver, GameOver }

public enum GameScenePanels { GameGui, }
public enum GameSceneDialogs { Pause, GameOver }
public enum GameSceneSubDialogs { VideoAdCanceled, VideoAdCompleted }
/// <summary>
/// Each value makes setTouchFocus enable exactly one matching raycaster and disable the other two.
/// </summary>
public enum GameSceneRaycasters { PanelsRaycaster, DialogsRaycaster, SubDialogsRaycaster }
		
public class GameScene : MonoBehaviour 
{
	/// <summary>
	/// When above zero, Start writes this into MainManager.Instance.SelectedLevelIndex, so both the
	/// prefab choice and the loaded level scene follow it.
	/// </summary>
	public int TestLevel;
    //***********************************************
    //Game Specific code

    // AI Timings
    public float MinLookDuration;
    /// <summary>
    /// Min/Max pairs feed Random.Range; the eat pair sets the delay before each look, and the look
    /// pair sets a floor for how long a look lasts.
    /// </summary>
    public float MaxLookDuration;
    public float MinEatDuration;
    public float MaxEatDuration;
    /// <summary>
    /// Used instead of a random eat delay only for the very first StartGame recorded in
    /// PlayerPrefs.
    /// </summary>
    public float FirstTimeEatDuration;

    // ExclamationMark
    public Vector3 ExclamationMarkDeltaPos;

    // GameGui
    public Text ScoreValueText;
    public Text CoinCountTextGUI;

    // Game Guide Stuff    
    public Text FoodScoreText;

    // Dialogs
    public GameObject GameGuiPanel;
    public GameObject PauseDialog;
    public GameObject GameOverDialog;

    // Raycasters
    public GraphicRaycaster PanelsRaycaster;
    public GraphicRaycaster DialogsRaycaster;
    public GraphicRaycaster SubDialogsRaycaster;

    // Audio Sources
    public AudioSource GameMusicAudioSource;
    /// <summary>
    /// Played instead of GameMusicAudioSource when SelectedLevelIndex is 7.
    /// </summary>
    public AudioSource Level8MusicAudioSource;
    //************************************

    // Animators
    public Animator ExclamationMarkAnimator;
	
    // Prefabs
    public MainCharacter MainCharacterAllPrefab;
    /// <summary>
    /// Start picks Aroosi for index 7, Khatm for 6, Eftari for 5, and the All prefab for any other
    /// index.
    /// </summary>
    public MainCharacter MainCharacterEftariPrefab;
    public MainCharacter MainCharacterKhatmPrefab;
    public MainCharacter MainCharacterAroosiPrefab;

    // Parent Transfroms
    public Transform MainCharacterParentTr;
    public Transform FoodScoreParentTr;

	// Sub Dialog windows
	public SubDialogWindow MySceneSubDialogWindow;

	// Score Ponit Texts
	public Transform[] FoodScorePosTrArr;
	
	// Score amounts
	public int[] FoodScoresArr;
	public int[] FoodCoinsArr;
    
    // Scores
    private int _score;
		
	// Current and All Lookers Length
	private int _allLookersArrLength;
	/// <summary>
	/// Number of filled slots in the ten-slot arrays made in Awake; AddToLookers and AddToFamilies
	/// write at this index and then increment it.
	/// </summary>
	private int _allFamiliesArrLength;
	/// <summary>
	/// Only the first this-many entries of _currentLookingsArr belong to the current look; later
	/// slots may hold stale lookers.
	/// </summary>
	private int _currentLookingsArrLength;
	
	// Wait Counters
	private int _waitThenLookCount;
	/// <summary>
	/// Generation counters: each new coroutine of a kind receives the pre-incremented value, and a
	/// waiting coroutine acts only if the field still equals its copy, so starting a newer one
	/// silently cancels older ones.
	/// </summary>
	private int _waitThenBusyCount;
	private int _shortAudioSpeechBoxCount;
	private int _conversationAudioSpeechBoxCount;
	/// <summary>
	/// Counts consecutive looks in which the IsHeshmat looker was busy and the other looker looked
	/// instead.
	/// </summary>
	private int _heshmatDidntLookCount;
	
	// Booleans
	private bool _isAnyoneLooking;
	private bool _isAnyShortAudioPlaying;
	/// <summary>
	/// Set by PlayLongConversation and cleared on StartGame, so iWaitThenLook picks a conversation
	/// at most once per round.
	/// </summary>
	private bool _isLongConversationPlayed;
	
	// Current Dailog Gameobject
	private GameObject	_currentDialogGameObject;
	
	// ShortAudio Stuff
	private GameObject _shortAudioSpeechBoxObj;
	private AudioSource _currentShortAudioSource;
	
	// Conversation Audio Stuff
	private GameObject _conversationAudioSpeechBox;
	private GameObject _conversationAudioSecondSpeechBox;
	private AudioSource _conversationAudioSource;
	
	// ExclamationMark
	private GameObject	_exclamationMarkObj;
	private AudioSource	_exclamationMarkAudioSource;
	private Animator 	_foodScoreAnimator;
	private Transform 	_exclamationMarkTr;

	// Sub Dialogs
	private GameSceneSubDialogs _currentSubDialog;

	// My Main Character
	private MainCharacter	_myMainCharacter;
	
	// Food Count Array
	private int[] _foodCountArr;
	
	// Family and Looker stuff
	private Looker[] _allLookersArr;
	private Looker[] _currentLookingsArr;
	private Family[] _allFamiliesArr;
	
	//Static Instance of GameScene which allows it to be accessed by any other script.
	private static GameScene _reference;
	
	// Game state
	private static GameState _currentState = GameState.Unknown;

    public static event HandlerOnGameStateChange	OnGameStateChangeEvent;
    public delegate void 							HandlerOnGameStateChange(GameState state);

	/// <summary>
	/// PlayerPrefs key for the flag below; it is stored as 1 or 0, and a missing key reads as
	/// false.
	/// </summary>
	private string 									isDelayedForFirstTimeString = "runForFirstTime";
    /// <summary>
    /// Persists across sessions, so the first-time eat delay applies only until the flag is first
    /// saved.
    /// </summary>
    private bool 									isDelayedForFirstTime 
	{
		set { PlayerPrefs.SetInt(isDelayedForFirstTimeString, value ? 1 : 0); }
		get { return PlayerPrefs.GetInt(isDelayedForFirstTimeString, 0) == 1; }
	}
	
	/// <summary>
	/// Static, so it keeps the last broadcast state even while no GameScene exists.
	/// </summary>
	public static GameState CurrentState { get{ return GameScene._currentState; } }
	/// <summary>
	/// Returns the GameScene whose Awake ran last, or null before any has run.
	/// </summary>
	public static GameScene Instance {
		get { return _reference; }
	}

	/// <summary>
	/// Must run before any AddToLookers or AddToFamilies call because it allocates their arrays;
	/// the level scene is loaded later from iStart, which keeps that order.
	/// </summary>
	private void Awake()
	{
		_reference = this;
			
        // Expects an AudioSource on the same object as ExclamationMarkAnimator.
        _exclamationMarkObj = ExclamationMarkAnimator.gameObject;
        _exclamationMarkTr = ExclamationMarkAnimator.transform;
        _exclamationMarkAudioSource = ExclamationMarkAnimator.GetComponent<AudioSource>();
		
        // Families and Lookers        
        _allLookersArr = new Looker[10];
        _currentLookingsArr = new Looker[10];
        
        _allFamiliesArr = new Family[10];
		
		// Food Count Array
		_foodCountArr = new int[FoodScoresArr.Length];
		
		_foodScoreAnimator = FoodScoreText.GetComponent<Animator>();
		
		// Shows the score field's starting value of zero.
		UpdateScoreGUI();

	}	
	private void Start()
	{
	    if(TestLevel>0)
	    {
	        // Has to happen before the level check below and before iStart builds the scene name.
	        MainManager.Instance.SelectedLevelIndex = TestLevel;
	    }
	    
		// MainCharacter Generation
		if( MainManager.Instance.SelectedLevelIndex == 7)
		{
			// Index 7 also switches to the Level8 music source; every other index uses
			// GameMusicAudioSource.
			_myMainCharacter = Instantiate(MainCharacterAroosiPrefab);
			
			// Enable music
            Level8MusicAudioSource.Play();
		}
		else
		{
			if( MainManager.Instance.SelectedLevelIndex == 6)
				_myMainCharacter = Instantiate(MainCharacterKhatmPrefab);
			else if( MainManager.Instance.SelectedLevelIndex == 5)
				_myMainCharacter = Instantiate(MainCharacterEftariPrefab);
			else
				_myMainCharacter = Instantiate(MainCharacterAllPrefab);
				
			// Enable music
            GameMusicAudioSource.Play();
		}
        // Assigning transform.parent keeps the world position, so localPosition is reset to put
        // the character exactly on MainCharacterParentTr.
        _myMainCharacter.transform.parent = MainCharacterParentTr;
        _myMainCharacter.transform.localPosition = Vector3.zero;

        // The handler must be subscribed before iStart broadcasts StartGame, or the round would
        // never reset or start its look cycle.
        OnGameStateChangeEvent 	+= GameScene_OnGameStateChangeEvent;
		SubDialogWindow.OnSubDialogButtonClickedEvent += SubDialogWindow_OnSubDialogButtonClickedEvent;
	
        // Start cannot itself wait for the asynchronous scene load, so the rest of the setup runs
        // in this coroutine.
        StartCoroutine(iStart());
	}
	
	// Awake then Start
	private System.Collections.IEnumerator iStart(){
	
    	// Loading Scene
    	yield return SceneManager.LoadSceneAsync("level" + MainManager.Instance.SelectedLevelIndex.ToString(), LoadSceneMode.Additive);
    	// Runs only after the additive load of "level" plus the index completes; index 3, for
    	// example, loads "level3" alongside this scene without unloading it.
    	MainManager.Instance.FadeOut();
    	yield return null;
        SetState(GameState.StartGame);
		// Called after StartGame has been broadcast and the look cycle started.
		AdManager.Instance.MyAdadBanner.PrepareFullScreenAd();
	}
	
	void OnDestroy()
	{
		// The event is static, so without this a destroyed GameScene would stay subscribed and be
		// called on the next SetState.
		OnGameStateChangeEvent 	-= GameScene_OnGameStateChangeEvent;
		SubDialogWindow.OnSubDialogButtonClickedEvent -= SubDialogWindow_OnSubDialogButtonClickedEvent;
	}		

	/// <summary>
	/// The state is stored before notifying, so handlers already see it through CurrentState; the
	/// null check covers the case of no subscribers.
	/// </summary>
	public static void SetState(GameState state)
    {
        _currentState = state;
        if (OnGameStateChangeEvent != null)
            OnGameStateChangeEvent(state);
    }
    private void GameScene_OnGameStateChangeEvent(GameState state)
    {
        switch (state)
        {
            case GameState.StartGame:

				// Hides any exclamation mark left over from a previous loss.
				_exclamationMarkObj.SetActive(false);
				
				// Reset FoodArray
				for(int i=0; i<_foodCountArr.Length; i++)
					_foodCountArr[i] = 0;
				
                _score = 0;
							
				// Lets a new round pick a conversation again and stops eat presses from counting
				// as caught.
				_isLongConversationPlayed = _isAnyoneLooking = false;
				
                UpdateScoreGUI();
                UpdateCoinCountGUI();

                // Waiting for the first time to eat and look
                if (!isDelayedForFirstTime)
				{
					isDelayedForFirstTime = true;
                    // The flag is saved before the coroutine starts, so later rounds use a random
                    // eat delay; the increment also invalidates any look coroutine still waiting.
                    StartCoroutine(iWaitThenLook(FirstTimeEatDuration, ++_waitThenLookCount));
				}
				else
                	StartCoroutine(iWaitThenLook(Random.Range(MinEatDuration, MaxEatDuration), ++_waitThenLookCount));
			break;
			
        // Places the exclamation mark over a random one of the current lookers; Random.Range with
        // ints excludes the upper bound, so with two lookers the index is 0 or 1.
        case GameState.LooseAndWaitForGameOver:

				// Show exclamation mark
				_exclamationMarkTr.position = _currentLookingsArr[Random.Range( 0, _currentLookingsArrLength)].SpeechBoxTransform.position + ExclamationMarkDeltaPos;
				_exclamationMarkObj.SetActive(true);				
				ExclamationMarkAnimator.Play(0);
				_exclamationMarkAudioSource.Play();
				
				// Stop waiting then look
				StopAllCoroutines();

				// Update highscore
				UpdateHighScore();
                // StopAllCoroutines just above ended the look, busy and speech-box coroutines on
                // this component, so this one-second wait is the only coroutine left running here.
                StartCoroutine(iWaitThenShowGameOver());
			break;
			
        // A forced video ad is shown only when none of the three purchase flags is set; the
        // GameOver dialog is shown in every case.
        case GameState.GameOver:
		
			// Show ad if user didn't buy all the package
			if( !ShopManager.Instance.IsAllLevelPurchased && 
				!ShopManager.Instance.IsNewAllLevelPurchased && 
				!ShopManager.Instance.IsCoinPackagePurchased
			  )
			{
				MainManager.Instance.ShowForceVideoAd();
			}
			
            ShowDialog(GameSceneDialogs.GameOver);
			break;
						
		}	
	}
	
	/// <summary>
	/// Strictly greater, so matching the stored high score does not rewrite it.
	/// </summary>
	public void UpdateHighScore()
	{
        if (_score > MainManager.Instance.GetHighScore(MainManager.Instance.SelectedLevelIndex))
            MainManager.Instance.SetHighScore(MainManager.Instance.SelectedLevelIndex, _score);
	}
	
	#region SubDialog Stuff
	/// <summary>
	/// Only VideoAdCompleted grants coins, adding VideoCoin and refreshing the coin text; every
	/// sub-dialog ends hidden.
	/// </summary>
	private void SubDialogWindow_OnSubDialogButtonClickedEvent(bool positive)
	{
		MainManager.Instance.PlayClickAudio();
	
		switch(_currentSubDialog)
		{
			case GameSceneSubDialogs.VideoAdCompleted:
				ShopManager.Instance.CoinCount += ShopManager.Instance.VideoCoin;
				Instance.UpdateCoinCountGUI();
				MainManager.Instance.PurchaseAudio.Play();
				HideSubDialog();
			break;
			
			default:
				HideSubDialog();
			break;
		}
	}
	//======================================================================================
	//======================================================================================
	public void ShowSubDialog(GameSceneSubDialogs subDialog)
	{
		// Records which sub-dialog is open so the button handler knows what to do when it is
		// clicked.
		_currentSubDialog = subDialog;
		
		setTouchFocus(GameSceneRaycasters.SubDialogsRaycaster);
		
		switch(subDialog)
		{
	        case GameSceneSubDialogs.VideoAdCanceled:
	            MySceneSubDialogWindow.Show("ﺪﯾﺎﺑ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ", ".ﺪﯿﻨﯿﺒﺑ ﺎﻬﺘﻧﺍ ﺎﺗ ﺍﺭ ﻮﺋﺪﯾﻭ", false);
	        break;
	        
	        case GameSceneSubDialogs.VideoAdCompleted:
	            // Builds the first line from the VideoCoin amount and fixed text, and leaves the
	            // second line empty.
	            MySceneSubDialogWindow.Show("."+ "ﺪﺷ ﺖﻓﺎﯾﺭﺩ ﻩﺰﯾﺎﺟ ﻪﻜﺳ " + ShopManager.Instance.VideoCoin.ToString(), string.Empty, false);
	        break;
			
			default:
				Debug.LogWarning("Please add " + subDialog.ToString());
			break;
		}
	}
	
	/// <summary>
	/// Returns input focus to the dialog layer if a dialog is still open under the sub-dialog, and
	/// otherwise to the panels.
	/// </summary>
	public void HideSubDialog()
	{
		MySceneSubDialogWindow.Hide();
		
		if(_currentDialogGameObject && _currentDialogGameObject.activeSelf)
			setTouchFocus(GameSceneRaycasters.DialogsRaycaster);
		else
			setTouchFocus(GameSceneRaycasters.PanelsRaycaster);			
	}	
	#endregion
	//======================================================================================
	//======================================================================================		
	public void SetPause(bool pause)
	{
		// Time.timeScale stops scaled-time waits such as WaitForSeconds but not AudioSource
		// playback, so pitch 0 is what freezes the speech clips in place.
		if(pause)
		{
			if(_currentShortAudioSource)
				_currentShortAudioSource.pitch = 0;
			if(_conversationAudioSource)
				_conversationAudioSource.pitch = 0;

	        Time.timeScale = 0;
		}
		else
		{
			if(_currentShortAudioSource)
				_currentShortAudioSource.pitch = 1;
			if(_conversationAudioSource)
				_conversationAudioSource.pitch = 1;
			
		    Time.timeScale = 1;
		}
	}
		
	// Start
    private System.Collections.IEnumerator iWaitThenLook(float delay, int waitThenLookCount)
    {
		// Waits out the eat delay, then, if still current, chooses who looks and makes them look,
		// and schedules iWaitThenBusy.
		yield return new WaitForSeconds(delay);
		
		if(waitThenLookCount == _waitThenLookCount)
		{
			// See if we are going to have a long conversation
			bool conversation = false;
			
			// There is a 10% chance of a conversation in which all lookers look. They are copied
			// in rotated order from a random start; with three lookers and rndIndex 2 the order is
			// 2, 0, 1. With more than two lookers and no conversation, none of these branches runs
			// and the previous selection is reused.
			if(!_isLongConversationPlayed && Random.value <.1f)
			{
				conversation = true;
				
				_currentLookingsArrLength = _allLookersArrLength;
				
				int rndIndex = Random.Range( 0, _allLookersArrLength);
				for(int q=0; q<_currentLookingsArrLength; q++)
					_currentLookingsArr[q] = _allLookersArr[(rndIndex + q) % _currentLookingsArrLength];
			}		
			else if( _allLookersArrLength == 1)
			{
				_currentLookingsArr[0] = _allLookersArr[0];
				_currentLookingsArrLength = 1;
			}
			else if( _allLookersArrLength == 2)
			{
				// Finds the IsHeshmat looker, and the other of the two sits at index (q+1)%2.
				Looker heshmatLooker = null;
				Looker hajiLooker = null;
				
				for(int q=0; q<_allLookersArrLength; q++)
				{
					if(_allLookersArr[q].IsHeshmat)
					{
						heshmatLooker = _allLookersArr[q];
						hajiLooker = _allLookersArr[(q+1)%2];
					}
				}
				
				if( heshmatLooker )
				{
					// While the IsHeshmat looker is busy, the counter goes 0, 1, 2 with the other
					// looker looking each time; when it reaches 3 the IsHeshmat looker looks and
					// the counter resets, so it looks on every fourth such turn.
					if(heshmatLooker.IsHeshmatBusy2())
					{
						if(_heshmatDidntLookCount == 3)
						{								
							_heshmatDidntLookCount = 0;						
							_currentLookingsArr[0] = heshmatLooker;
							_currentLookingsArrLength = 1;
						}
						else
						{							
							_heshmatDidntLookCount++;
							_currentLookingsArr[0] = hajiLooker;
							_currentLookingsArrLength = 1;
						}
					}
					else
					{
						// Otherwise one random looker looks 80% of the time, and both look 20% of
						// the time.
						if( Random.value < .8f)
						{
							_currentLookingsArr[0] = _allLookersArr[Random.Range(0, 2)];
							_currentLookingsArrLength = 1;
						}
						else
						{
							_currentLookingsArr[0] = _allLookersArr[0];
							_currentLookingsArr[1] = _allLookersArr[1];
							_currentLookingsArrLength = 2;
						}
					}
				}	
				else if( Random.value < .8f)
				{
					_currentLookingsArr[0] = _allLookersArr[Random.Range(0, 2)];
					_currentLookingsArrLength = 1;
				}
				else
				{
					_currentLookingsArr[0] = _allLookersArr[0];
					_currentLookingsArr[1] = _allLookersArr[1];
					_currentLookingsArrLength = 2;
				}
			}
			
			// The look lasts the longest of a random base and each looker's Look result; with a
			// base of 2.0 and Look results of 1.5 and 3.2, the lookers go busy after 3.2 seconds.
			float lookDuration;			

			// Generate Look Time
			float longestLookDuration =
				Random.Range(MinLookDuration, MaxLookDuration);
			
			for(int i=0; i<_currentLookingsArrLength; i++)
			{
				lookDuration = _currentLookingsArr[i].Look(conversation);
				if(lookDuration > longestLookDuration)
					longestLookDuration = lookDuration;
			}

			// Waiting and then busy
			StartCoroutine(iWaitThenBusy(
				longestLookDuration,
				++_waitThenBusyCount));
		}

		// Waiting and then they will know I'm eating
		yield return new WaitForSeconds(.65f);	
		// This 0.65-second grace period runs even for a superseded coroutine, but only the current
		// one marks lookers as looking, then ends the round if the character is eating at that
		// moment or otherwise sets family faces negative.
		if(waitThenLookCount == _waitThenLookCount)
		{
			_isAnyoneLooking = true;
			
			if(_myMainCharacter.IsEating())
				SetState(GameState.LooseAndWaitForGameOver);
			else
			{
				// Set other character's emotion to negative
				for(int i=0; i<_allFamiliesArrLength; i++)
					_allFamiliesArr[i].SetFace(false);
			}
		}
    }
	
    /// <summary>
    /// After the look duration, if still current, lookers go busy, looking ends, families get
    /// positive faces in rotated order, and a new iWaitThenLook is started, closing the loop that
    /// repeats until StopAllCoroutines.
    /// </summary>
    private System.Collections.IEnumerator iWaitThenBusy(float delay, int waitThenBusyCount)
    {
		yield return new WaitForSeconds(delay);
		
		if(waitThenBusyCount == _waitThenBusyCount)
		{
			// *Set Lookers to Busy
			for(int i=0; i<_currentLookingsArrLength; i++)
				_currentLookingsArr[i].Busy();
			
			_isAnyoneLooking = false;
			
			// Set  family emotion
			int rndIndex = Random.Range( 0, _allFamiliesArrLength);
			for(int q=0; q<_allFamiliesArrLength; q++)
				_allFamiliesArr[(rndIndex + q) % _allFamiliesArrLength].SetFace(true);
			
			// Generates a new food eating duration time
			float eatTime = Random.Range(MinEatDuration, MaxEatDuration);
					
			// Waiting and then Look					
			StartCoroutine(iWaitThenLook(eatTime, ++_waitThenLookCount));
		}
    }
    
    private System.Collections.IEnumerator iWaitThenShowGameOver()
    {
        // Scaled time, so pausing through SetPause also delays the GameOver dialog.
        yield return new WaitForSeconds(1);        
        SetState(GameState.GameOver);
    }

	// ===============================================================================================
	public void OnEatButtonEvent(bool pressed)
	{
		// Any eat button event while someone is looking, press or release, ends the round and is
		// not forwarded to the character.
		if(_isAnyoneLooking)
		{
			SetState(GameState.LooseAndWaitForGameOver);
			return;
		}
			
		_myMainCharacter.OnEatButtonEvent(pressed);
	}
	// ===============================================================================================		

	public void FoodGained(int foodIndex)
	{
		// foodIndex indexes _foodCountArr, FoodScoresArr and FoodScorePosTrArr in parallel. If
		// FoodScoresArr[2] is 50, food 2 adds 50 to the score, shows "+50" and moves the popup to
		// FoodScorePosTrArr[2].
		_foodCountArr[foodIndex]++;
		
		_score +=  FoodScoresArr[foodIndex];
		
		UpdateScoreGUI();
		
		FoodScoreText.text = "+" + FoodScoresArr[foodIndex].ToString();
		FoodScoreParentTr.position = FoodScorePosTrArr[foodIndex].position;

		_foodScoreAnimator.Play(0);
	}
	
	public void UpdateScoreGUI()
	{
		ScoreValueText.text = _score.ToString();
	}

	/// <summary>
	/// Counts since the last StartGame, which zeroes every entry.
	/// </summary>
	public int GetFoodCount(int foodIndex)
	{
		return _foodCountArr[foodIndex];
	}	
	/// <summary>
	/// Enabling a single raycaster means clicks reach only the topmost UI layer and not the layers
	/// under it.
	/// </summary>
	private void setTouchFocus(GameSceneRaycasters raycaster)
	{
		switch(raycaster)
		{
			case GameSceneRaycasters.PanelsRaycaster:
				PanelsRaycaster.enabled = true;
				DialogsRaycaster.enabled = false;
				SubDialogsRaycaster.enabled = false;
			break;
						
			case GameSceneRaycasters.DialogsRaycaster:
				PanelsRaycaster.enabled = false;
				DialogsRaycaster.enabled = true;
				SubDialogsRaycaster.enabled = false;
			break;
			
			case GameSceneRaycasters.SubDialogsRaycaster:
				PanelsRaycaster.enabled = false;
				DialogsRaycaster.enabled = false;
				SubDialogsRaycaster.enabled = true;
			break;
			
			default:
				Debug.LogWarning("Please add " + raycaster.ToString());
			break;
		}		
	}
	
	/// <summary>
	/// Hides the panel first, so an unhandled value leaves no panel showing.
	/// </summary>
	public void ChangePanel(GameScenePanels menu)
	{
		GameGuiPanel.SetActive(false);
		
		switch(menu){
			case GameScenePanels.GameGui:
				GameGuiPanel.SetActive(true);
			break;			
			
			default:
				Debug.LogWarning("Please add " + menu.ToString());
			break;
		}	
	}
	
    /// <summary>
    /// Touch focus moves to the dialog layer before the dialog is chosen; an unhandled value keeps
    /// the previous dialog and reactivates it.
    /// </summary>
    public void ShowDialog(GameSceneDialogs dialog)
    {        
		setTouchFocus(GameSceneRaycasters.DialogsRaycaster);
		
		switch(dialog)
		{
			case GameSceneDialogs.Pause:
				_currentDialogGameObject = PauseDialog;
			break;
			
			case GameSceneDialogs.GameOver:
				_currentDialogGameObject = GameOverDialog;
			break;
			
			default:
				Debug.LogWarning("Please add " + dialog.ToString());
			break;
		}
		
		_currentDialogGameObject.SetActive(true);
    }
	
	/// <summary>
	/// Expects ShowDialog to have set _currentDialogGameObject beforehand.
	/// </summary>
	public void HideCurrentDialog()
	{
		_currentDialogGameObject.SetActive(false);
		setTouchFocus(GameSceneRaycasters.PanelsRaycaster);
	}
	
	
	// Short Audio Fade-Speech-Box
    public void PlayShortAudioSource(AudioSource audioSource, float delay, GameObject speechBoxObj)
    {
		// Requests are dropped, not queued, while a short clip or a conversation is playing;
		// otherwise the old speech box is hidden and the new clip becomes current.
		if(_currentShortAudioSource==null || !_currentShortAudioSource.isPlaying)
		{
			// While there is no conversation
			if(_conversationAudioSource==null || !_conversationAudioSource.isPlaying)
			{
				// Deactivates old Gameobject
				if(_shortAudioSpeechBoxObj)
					_shortAudioSpeechBoxObj.SetActive(false);
				
				// Sets new Gameobject
				_shortAudioSpeechBoxObj = speechBoxObj;
				
				// Sets new audio source
				_currentShortAudioSource = audioSource;
			
				// Plays audio
				if(delay>0)
					_currentShortAudioSource.PlayDelayed(delay);
				else
					_currentShortAudioSource.Play();
				
				// Turns on Speech Box after certain amount of time
				StartCoroutine(iPlayShortAudioSource(delay, _currentShortAudioSource.clip.length, ++_shortAudioSpeechBoxCount));				
			}
		}
    }
    /// <summary>
    /// Shows the speech box once the delay has passed and hides it after the clip's length. It
    /// exits early if a newer short clip started or StopShortAudioSource cleared the box.
    /// </summary>
    private System.Collections.IEnumerator iPlayShortAudioSource(float delay, float clipLength, int shortAudioShowerCount)
    {
		if(delay>0)
		{
			yield return new WaitForSeconds(delay);
			
			if(shortAudioShowerCount!=_shortAudioSpeechBoxCount || !_shortAudioSpeechBoxObj)
				yield break;
		}
		
		_shortAudioSpeechBoxObj.SetActive(true);
		yield return new WaitForSeconds(clipLength);
		
		if(shortAudioShowerCount!=_shortAudioSpeechBoxCount || !_shortAudioSpeechBoxObj)
			yield break;
	
		_shortAudioSpeechBoxObj.SetActive(false);
		_shortAudioSpeechBoxObj = null;
    }
	
	/// <summary>
	/// Clearing the box field also makes a pending iPlayShortAudioSource exit at its next check.
	/// </summary>
	public void StopShortAudioSource()
	{
		if(_currentShortAudioSource)
			_currentShortAudioSource.Stop();
		
		_currentShortAudioSource = null;
		
		if(_shortAudioSpeechBoxObj){
			_shortAudioSpeechBoxObj.SetActive(false);
			_shortAudioSpeechBoxObj = null;
		}
	}
	
	public bool CanAnyShortAudioPlay()
	{
		return _isAnyShortAudioPlaying;
	}
	
	// Conversation Audio
    public void PlayLongConversation(AudioSource audioSource, float delay, GameObject speechBoxObj, GameObject secondPersonSpeechBoxObj)
    {
		// Unlike short audio this always starts, and marking the flag stops iWaitThenLook from
		// choosing another conversation this round.
		_isLongConversationPlayed = true;
		
		_conversationAudioSource = audioSource;
		_conversationAudioSource.PlayDelayed(delay);
		
        _conversationAudioSpeechBox = speechBoxObj;
		_conversationAudioSecondSpeechBox = secondPersonSpeechBoxObj;
		
        StartCoroutine(iPlayConversationAudioSource(delay, _conversationAudioSource.clip.length, ++_conversationAudioSpeechBoxCount));
    }
    /// <summary>
    /// Shows both speech boxes for the clip's length after the delay; the stale and cleared checks
    /// look only at the first box field.
    /// </summary>
    private System.Collections.IEnumerator iPlayConversationAudioSource(float delay, float clipLength, int conversationAudioSpeechBoxCount)
    {
		if(delay>0)
		{
			yield return new WaitForSeconds(delay);

			if(conversationAudioSpeechBoxCount!=_conversationAudioSpeechBoxCount || !_conversationAudioSpeechBox)
				yield break;
		}
		
		_conversationAudioSpeechBox.SetActive(true);
		_conversationAudioSecondSpeechBox.SetActive(true);
		
		yield return new WaitForSeconds(clipLength);
		
		if(conversationAudioSpeechBoxCount!=_conversationAudioSpeechBoxCount || !_conversationAudioSpeechBox)
			yield break;
		
		_conversationAudioSpeechBox.SetActive(false);
		_conversationAudioSecondSpeechBox.SetActive(false);
		_conversationAudioSpeechBox = null;
		_conversationAudioSecondSpeechBox = null;
    }	
	
	/// <summary>
	/// Clearing the fields makes a pending iPlayConversationAudioSource exit at its next check.
	/// </summary>
	public void StopLongConversationAudioSource()
	{
		if(_conversationAudioSource)
			_conversationAudioSource.Stop();
		
		_conversationAudioSource = null;
		
		if(_conversationAudioSpeechBox){
			_conversationAudioSpeechBox.SetActive(false);
			_conversationAudioSecondSpeechBox.SetActive(false);
			_conversationAudioSpeechBox = null;
			_conversationAudioSecondSpeechBox = null;
		}
	}
	
	public bool IsLongConversationPlayed()
	{
		return _isLongConversationPlayed;
	}
	
	/// <summary>
	/// Counts are never reset here, so registrations add up for the life of this GameScene, up to
	/// the ten slots allocated in Awake.
	/// </summary>
	public void AddToLookers(Looker looker)
	{
		_allLookersArr[_allLookersArrLength++] = looker;
	}
	
	public void AddToFamilies(Family family)
	{
		_allFamiliesArr[_allFamiliesArrLength++] = family;
	}
	
	public int GetScore()
	{
		return _score;
	}
	
	/// <summary>
	/// Call after changing ShopManager.Instance.CoinCount, since the text is not refreshed
	/// automatically.
	/// </summary>
	public void UpdateCoinCountGUI()
	{
		CoinCountTextGUI.text = ShopManager.Instance.CoinCount.ToString();
	}
}
