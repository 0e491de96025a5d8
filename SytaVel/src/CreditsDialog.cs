/*
 * Hidden at Awake; its return button closes the current main-scene dialog and plays a click.
 */
using UnityEngine;
public class CreditsDialog : MonoBehaviour {
	private void Awake() {
		gameObject.SetActive(false);
	}
	
	public void OnRetrunClick() {
		MainScene.Instance.HideCurrentDialog();
		MainManager.Instance.PlayClickAudio();
	}
}
