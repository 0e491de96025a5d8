/*
 * Fills a promotion screen from the static game and doneAction that SytaVelProduct sets just
 * before instantiating this prefab, showing the poster and a download button only for available
 * games. The back button destroys the screen immediately, then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLService;

namespace SytaVel{
	public class OtherGamesSceneController : MonoBehaviour {

		public Image gamePoster;
		public GameObject downloadButton;
		public Text downloadText;
		public static GameInfo game;
		public static System.Action doneAction;
		
		// Use this for initialization
		void Start () {
			gamePoster.sprite = game.image;
			if (game.isAvailable){
				downloadButton.SetActive (true);
				if (!string.IsNullOrEmpty (game.buttonText)){
					downloadText.text = RTL.GetText (game.buttonText);
				}
			}else{
				downloadButton.SetActive (false);
			}
		}
		
		public void GoBackButton_Click(){
			GameObject.DestroyImmediate (this.gameObject);
			if (doneAction!=null){
				doneAction ();
			}
		}
		
		public void DownloadButton_Click(){
			// Opens the game's link URL from the catalog.
			Application.OpenURL (game.url);
		}
	}
}
