/*
 * Shows a popup with one or two lines of text and either a single centered confirm button or a
 * yes/no pair, and reports clicks through a static event carrying true for positive and false for
 * negative. The window does not know what a click means; listeners such as MainScene decide that
 * themselves. Start hides the window, so it begins hidden even if it is active in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubDialogWindow : MonoBehaviour 
{
	public delegate void SubDialogButtonClickedEvent(bool positive);
	public static event SubDialogButtonClickedEvent OnSubDialogButtonClickedEvent;

	public Text MessageLine1Top;
	public Text MessageLine1Center;
    public Text MessageLine2;

    public GameObject CenterPositiveButtonObj;
    public GameObject SidePositiveButtonObj;
    public GameObject SideNegativeButtonObj;

    private GameObject _gameObject;

    void Awake()
    {
        _gameObject = gameObject;
    }

	void Start()
	{
		_gameObject.SetActive(false);
	}

    public void Show(string messageLine1, string messageLine2, bool twoButton = false)
    {
        // A null or empty second line puts the first line in the centered field; otherwise it goes
        // in the top field above line two.
        if (string.IsNullOrEmpty(messageLine2))
        {
			MessageLine2.text = MessageLine1Top.text = string.Empty;

			MessageLine1Center.text = messageLine1;
		}
		else
		{
			MessageLine1Top.text = messageLine1;
			MessageLine1Center.text = string.Empty;
			MessageLine2.text = messageLine2;
		}

        // twoButton shows the side pair and hides the center button, or the reverse.
        CenterPositiveButtonObj.SetActive(!twoButton);
        SidePositiveButtonObj.SetActive(twoButton);
        SideNegativeButtonObj.SetActive(twoButton);
        _gameObject.SetActive(true);
    }

    public void Hide()
    {
        _gameObject.SetActive(false);
    }

	public void OnPositiveButtonClick()
	{
		// With no subscribers the event is null, so the check avoids invoking it.
		if (OnSubDialogButtonClickedEvent != null)
		{
			OnSubDialogButtonClickedEvent(true);
		}
	}

	public void OnNegetiveButtonClick()
	{
		if (OnSubDialogButtonClickedEvent != null)
		{
			OnSubDialogButtonClickedEvent(false);
		}
	}
}
