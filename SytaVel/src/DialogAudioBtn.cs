/*
 * Broadcasts this button's AudioClipIndex through a static event, so listeners get clicks from
 * every DialogAudioBtn without holding references to them.
 */
using UnityEngine;
using UnityEngine.UI;
public class DialogAudioBtn : MonoBehaviour {
	public delegate void DialogAudioBtnClickDelegate(int clipIndex);
	public static event DialogAudioBtnClickDelegate OnDialogAudioBtnClickEvent;
	public int AudioClipIndex;
	public Image MyImage;

	public void OnClick() {
		if(OnDialogAudioBtnClickEvent != null)
			OnDialogAudioBtnClickEvent(AudioClipIndex);
	}
}
