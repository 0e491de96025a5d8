/*
 * Downloads a line-based catalog of other games, loads their posters from a local cache or the
 * network, and shows one promotion screen at a time. ReadInfoFile parses the catalog, then
 * _FetchGamePosters loads each poster and records the indices that got a sprite in loadedGames.
 * IsReady turns true when the first poster loads, raising OnReady. ShowProduct picks among the
 * least-shown loaded games other than this app's own bundle ID, and passes the choice to
 * OtherGamesSceneController through its static fields before instantiating the prefab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SytaVel{
	[Serializable]
	public class GameInfo {
		public string gameTitle;
		public string imageUrl;
		public string url;
		public string buttonText;
		public bool isAvailable;
		public string id;
		public Sprite image;
	}
	public class SytaVelProduct : MonoBehaviour {
		private static SytaVelProduct _instance;
		
		public delegate void ready ();
		public static event ready OnReady;
		public bool isDebugEnabled = false;

		public bool autoCheckForGames = true;
		public GameObject prefab;
		public string fileUrl = "http://catalog.example/Products/games.xml";
		public string bundleID;

		
		private bool isReady = false;
		public bool IsReady {
			get {
				return isReady;
			}
			// OnReady fires only on the first change from false, so later posters loading do not
			// raise it again.
			private set {
				if (!isReady && OnReady != null){
					OnReady ();
				}
				isReady = value;
			}
		}
		List<GameInfo> games = new List<GameInfo>();
		public List<GameInfo> Games {
			get {
				return games;
			}
		}
		/// <summary>
		/// The first instance wins; any later copy destroys its whole GameObject.
		/// </summary>
		void Awake () {
			if (_instance != null) {
				Destroy (this.gameObject);
				return;
			}
			_instance = this;
		}

		/// <summary>
		/// Indices into games whose poster loaded; seenGames counts how often each index was shown
		/// and is sized once parsing ends.
		/// </summary>
		List<int> loadedGames = new List<int> ();
		int [] seenGames;

		// Use this for initialization
		void Start () {
			// Lower-cased so that comparisons with lower-cased catalog ids ignore case.
			if (string.IsNullOrEmpty (bundleID))
				Debug.LogWarning ("Sytavel BundleID is not set",this);
			else
				bundleID = bundleID.ToLower ();
			if (autoCheckForGames)
				CheckForGames ();
		}
		
		public void CheckForGames(){
			StartCoroutine (ReadInfoFile ());
		}

		/// <summary>
		/// Each record is title, id, image URL, link URL, then a button line: a line starting with
		/// "*" marks the game unavailable and ends the record, otherwise the text is kept and one
		/// more line is skipped. For example "A", "a.id", "img", "link", "Get", "x" gives an
		/// available game with buttonText "Get". If the file ends right after the link line, that
		/// record is added as unavailable and parsing stops.
		/// </summary>
		private IEnumerator ReadInfoFile (){
			WWW www = new WWW (fileUrl);
			yield return www;
			if (string.IsNullOrEmpty (www.error)){
				System.IO.StringReader rd = new System.IO.StringReader(www.text);
				GameInfo game;
				string line,buttonText;
				while(true) {
					line = rd.ReadLine();
					if ( line == null) 
						break;
					game = new GameInfo ();
					game.gameTitle = line;
					game.id = rd.ReadLine ();
					game.imageUrl = rd.ReadLine ();
					game.url = rd.ReadLine ();
					buttonText = rd.ReadLine ();
					if (buttonText == null){
						game.isAvailable = false;
						games.Add (game);
						break;
					}
					if ( buttonText.StartsWith ("*")){
						game.isAvailable = false;
					}else{
						game.isAvailable = true;
						game.buttonText = buttonText;
						rd.ReadLine();
					}
					games.Add (game);
				}
				if (isDebugEnabled){
					DebugText ("SytaVel games fetched.");
				}
				// Sized to every parsed game, so any index from loadedGames is valid here.
				seenGames = new int [games.Count];
				FetchGamePosters ();
			}
			else if (isDebugEnabled){
				DebugText ("Reading file error:"+www.error);
			}
		}
		
		public void FetchGamePosters(){
			StartCoroutine (_FetchGamePosters ());
		}
		
		/// <summary>
		/// Skips entries with no id and this app's own id; the cache file is named after the last
		/// segment of the image URL, so two games with the same image file name share one cached
		/// file.
		/// </summary>
		private IEnumerator _FetchGamePosters(){
			for (int i=0;i<games.Count;i++){
				if (games[i].id == null || games[i].id.ToLower() == bundleID)
					continue;
				string filePath = Application.persistentDataPath + "/SytaVel/" + System.IO.Path.GetFileName(games [i].imageUrl);
				string directory = System.IO.Path.GetDirectoryName (filePath);
				if (!System.IO.Directory.Exists (directory))
					System.IO.Directory.CreateDirectory (directory);
				WWW www;
				// A cached file is read through a file URL; a network download is saved first, so
				// later runs load from disk.
				if (System.IO.File.Exists (filePath)) {
					www = new WWW ("file:///" + filePath);
					yield return www;
					if (string.IsNullOrEmpty (www.error)) {
						// The pivot (0,0) is the sprite's bottom-left corner.
						games [i].image = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0, 0));
						IsReady = true;
						loadedGames.Add (i);
						if (isDebugEnabled) {
							DebugText ("Poster of game " + games [i].gameTitle + " fetched from local disk");
						}
					}
					else {
						if (isDebugEnabled)
							DebugText ("Error fetching file from local disk, game " + games [i].gameTitle +", image url=" + filePath + " , error=" + www.error);
					}
				}
				else {
					www = new WWW (games [i].imageUrl);
					yield return www;
					if (string.IsNullOrEmpty (www.error)) {
						SaveTextureToFile (www.texture, filePath);
						games [i].image = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0, 0));
						IsReady = true;
						loadedGames.Add (i);
						if (isDebugEnabled){
							DebugText ("Poster of game " + games [i].gameTitle + " fetched from internet");
						}
					}
					else {
						if (isDebugEnabled)
							DebugText ("Error fetching file from local disk, game " + games [i].gameTitle +", image url=" + filePath + " , error=" + www.error);
					}
				}
			}
		}

		/// <summary>
		/// Re-encodes the texture as PNG whatever the source format, and writes it under the
		/// original file name.
		/// </summary>
		private void SaveTextureToFile (Texture2D texture,string fileName){
			var bytes = texture.EncodeToPNG();
			var file = System.IO.File.Open (fileName,System.IO.FileMode.Create);
			var binary = new System.IO.BinaryWriter(file);
			binary.Write(bytes);
			file.Close();
		}

		/// <summary>
		/// Keeps the list of loaded, non-own games whose seen count equals the lowest found so far,
		/// and a lower count resets the list. For seen counts {2,1,1} the list goes [0], then [1],
		/// then [1,2]; one is picked at random and its count raised. At least one loaded poster for
		/// another game is needed, which IsLoaded reports.
		/// </summary>
		private void _ShowProduct(Action doneAction = null){
			int minSeen = int.MaxValue;
			bundleID = bundleID.ToLower ();
			List<int> possibles = new List<int>();
			for (int i=0;i<loadedGames.Count;i++){
				if (games[loadedGames[i]].id.ToLower () != bundleID && seenGames[loadedGames[i]] ==minSeen)
						possibles.Add (loadedGames [i]);
				if (games[loadedGames[i]].id.ToLower () != bundleID && seenGames[loadedGames[i]] <minSeen){
						minSeen = seenGames [loadedGames [i]];
						possibles.Clear ();
						possibles.Add(loadedGames [i]);
				}
			}
			// Random.Range with int arguments excludes the upper bound, so every entry of
			// possibles can be chosen.
			int gameIndex = possibles[UnityEngine.Random.Range(0,possibles.Count)];
			seenGames [gameIndex]++;
			OtherGamesSceneController.game = games[gameIndex];
			OtherGamesSceneController.doneAction = doneAction;
			Instantiate(prefab);
		}

		public void DebugText (string text){
			Debug.Log (text);
		}

		/// <summary>
		/// Static entry point that uses the instance kept by Awake.
		/// </summary>
		public static void ShowProduct(Action doneAction){
			_instance._ShowProduct (doneAction);
		}
		
		public static bool IsLoaded {
			get {
				return _instance.isReady;
			}
		}
	}
}
