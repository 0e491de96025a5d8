/*
 * Switches between two overlay objects after ChangeDelay seconds each time the assigned Looker
 * raises its busy event. Overlay1 starts hidden and the flag false, so the first switch shows
 * Overlay1 and hides Overlay2.
 */
using UnityEngine;
using System.Collections;

public class TV : MonoBehaviour 
{
	public Looker ChannelChangerLooker;
	public float ChangeDelay;
	public GameObject Overlay1;
	public GameObject Overlay2;
	private bool _isOverlay1Active;

	// Use this for initialization
	void Start () 
	{
		Overlay1.SetActive(false);
		Looker.OnGoBusyEvent += Looker_OnGoBusyEvent;
	}

	void OnDestroy()
	{
		Looker.OnGoBusyEvent -= Looker_OnGoBusyEvent;
	}

	private void Looker_OnGoBusyEvent(Looker looker)
	{
		if (looker == ChannelChangerLooker)
		{
			StartCoroutine(iChangeOverlay());
		}
	}

	/// <summary>
	/// Each event starts its own coroutine, so events that arrive close together each flip the
	/// overlays once after their own delay.
	/// </summary>
	IEnumerator iChangeOverlay()
	{
		yield return new WaitForSeconds(ChangeDelay);
		_isOverlay1Active = !_isOverlay1Active;

		Overlay1.SetActive(_isOverlay1Active);
		Overlay2.SetActive(!_isOverlay1Active);
	}
}
