/*
 * Drives the main menu scene: it shows one of three panels, can open a modal dialog over them, and
 * can open a sub-dialog popup on top of that. Input is gated by enabling only one of three
 * GraphicRaycasters at a time, so only the topmost visible layer receives clicks. ShowSubDialog
 * records which popup is open, and the shared yes/no button event is routed by that record, so a
 * popup must be opened through ShowSubDialog before its buttons mean anything. HideSubDialog
 * returns focus to the dialog layer if a dialog is still active, otherwise to the panels. A static
 * Instance set in Awake lets other components, such as ShopManager, show popups and refresh the
 * coin display.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Panels that ChangePanel switches between; after each call at most one of them is active.
/// </summary>
public enum MainScenePanels
{
    Main,
    LevelSelector,
    Dialogs
}


/// <summary>
/// Modal dialogs opened by ShowDialog over the panels and closed by HideCurrentDialog.
/// </summary>
public enum MainSceneDialogs
{
    Credits
}


/// <summary>
/// Popup kinds for ShowSubDialog; the value is remembered so the shared button event can tell which
/// popup was answered.
/// </summary>
public enum MainSceneSubDialogs
{
    VideoAdAsk,
    NoVideoAvailable,
    VideoAdCanceled,
    VideoAdCompleted,
    PurchaseCompleted,
    PurchaseFailed,
    ExitGame,
    Level2ComingSoon,
    LevelUnlockedWithCoins,
    Rate,
    AskToShowLearning,
    TelegramCoins,
    InstagramCoins,
    NoInternet,
    ComingSoon,
    NoCoinGoBazaar
}


/// <summary>
/// Names the single input layer that setTouchFocus leaves enabled; None disables all three.
/// </summary>
public enum MainSceneRaycasters
{
    None,
    PanelsRaycaster,
    DialogsRaycaster,
    SubDialogsRaycaster
}


public class MainScene : MonoBehaviour
{
    public Text CoinCountTextGUI;

	public GameObject MainPanelObj;
    public GameObject LevelSelectorPanelObj;
    public GameObject DialogsPanelObj;

    public GameObject CreditsDialog;

    public GraphicRaycaster PanelsRaycaster;
    public GraphicRaycaster DialogsRaycaster;
    public GraphicRaycaster SubDialogsRaycaster;

    public SubDialogWindow MySceneSubDialogWindow;
    public LevelSelectorPanel MyLevelSelectorPanel;
    public DialogsPanel MyDialogsPanel;

    /// <summary>
    /// Last dialog opened by ShowDialog; HideCurrentDialog only deactivates it and keeps the
    /// reference, which is why HideSubDialog also checks activeSelf.
    /// </summary>
    private GameObject _currentDialogGameObject;
    /// <summary>
    /// Read by the button handler to decide what a click means; until ShowSubDialog runs it holds
    /// the enum default, VideoAdAsk.
    /// </summary>
    private MainSceneSubDialogs _currentSubDialog;
    static MainScene _reference = null;

    /// <summary>
    /// Returns the MainScene whose Awake ran last; it is null until then.
    /// </summary>
    public static MainScene Instance
    {
        get
        {
            return _reference;
        }
    }
    
    /// <summary>
    /// Set in Awake so that other objects' Start methods can already reach the scene through
    /// Instance.
    /// </summary>
    private void Awake()
    {
        _reference = this;
    }

    // Use this for initialization
    void Start()
    {
        ChangePanel(MainScenePanels.Main);
        UpdateCoinCountGUI();
        setTouchFocus(MainSceneRaycasters.PanelsRaycaster);
        // The event is static, so the subscription would outlive this object if OnDestroy did not
        // remove it.
        SubDialogWindow.OnSubDialogButtonClickedEvent += SubDialogWindow_OnSubDialogButtonClickedEvent;
        StartCoroutine(iStart());
    }

    /// <summary>
    /// Waits one frame, then offers the rating popup once: Time.time counts from game start, so
    /// returning to the menu at 45 seconds with the flag unset shows it, while at 20 seconds it
    /// does not; setting the flag first stops later visits repeating it.
    /// </summary>
    IEnumerator iStart()
    {
        yield return null;
        if ((Time.time > 30f) && (!MainManager.Instance.IsRateSubDialogShowed))
        {
            MainManager.Instance.IsRateSubDialogShowed = true;
            ShowSubDialog(MainSceneSubDialogs.Rate);
        }
    }

    private void OnDestroy()
    {
        SubDialogWindow.OnSubDialogButtonClickedEvent -= SubDialogWindow_OnSubDialogButtonClickedEvent;
    }

	/// <summary>
	/// Handles both popup buttons, with positive true for the confirm or yes button; the meaning
	/// comes from _currentSubDialog, and most branches end by closing the popup.
	/// </summary>
	private void SubDialogWindow_OnSubDialogButtonClickedEvent(bool positive)
	{
        MainManager.Instance.PlayClickAudio();

        switch (_currentSubDialog)
        {
            case MainSceneSubDialogs.VideoAdAsk:
                // Hiding comes before the ad check because ShowSubDialog(NoVideoAvailable) below
                // reopens the window and replaces _currentSubDialog, and a later hide would close
                // that new popup.
                HideSubDialog();
                if (positive)
                {
                    if (AdManager.Instance.IsVideoAvailable())
                    {
                        AdManager.Instance.DisplayVideoAd(false, MainManager.Instance.AdManager_OnVideoAdFinishedEvent);
                    }
                    else
                    {
                        ShowSubDialog(MainSceneSubDialogs.NoVideoAvailable);
                    }
                }
                break;

            case MainSceneSubDialogs.ExitGame:
                if (positive)
                {
                    // Application.Quit has no effect in the editor, so the popup is still hidden
                    // afterwards.
                    Application.Quit();
                }
                HideSubDialog();
                break;

            case MainSceneSubDialogs.VideoAdCompleted:
                // Coins are credited when the player dismisses this popup, not inside this class's
                // ad flow: with CoinCount 50 and VideoCoin 10 the stored count becomes 60.
                ShopManager.Instance.CoinCount += ShopManager.Instance.VideoCoin;
                Instance.UpdateCoinCountGUI();
                MainManager.Instance.PurchaseAudio.Play();
                HideSubDialog();
                break;

            case MainSceneSubDialogs.LevelUnlockedWithCoins:
                // Only redraws the level list; the unlock is stored elsewhere.
                MyLevelSelectorPanel.UpdateGUI();
                MainManager.Instance.PurchaseAudio.Play();
                HideSubDialog();
                break;

            case MainSceneSubDialogs.Rate:
                if (positive)
                {
                    PortalManager.Instance.OpenRatePage();
                }
                HideSubDialog();
                break;

            case MainSceneSubDialogs.AskToShowLearning:
                if (positive)
                {
                    Application.OpenURL("http://www.aparat.com/v/WKoUA");
                }
                HideSubDialog();
                break;

            case MainSceneSubDialogs.TelegramCoins:
                // No coins are added in this handler; it only redraws the count and plays the
                // sound.
                Instance.UpdateCoinCountGUI();
                MainManager.Instance.PurchaseAudio.Play();
                HideSubDialog();
                break;

            case MainSceneSubDialogs.InstagramCoins:
                MainManager.Instance.PurchaseAudio.Play();
                Instance.UpdateCoinCountGUI();
                HideSubDialog();
                break;

            case MainSceneSubDialogs.NoCoinGoBazaar:
                HideSubDialog();
                // The product id is "level" plus the selected index, e.g. index 3 gives "level3",
                // which ShopManager.onPurchaseSuccessful maps to UnlockLevel(3); the popup is
                // hidden first so the purchase result popup is not closed by it.
                StoreManager.Instance.PurchaseItem("level" + MainManager.Instance.SelectedLevelIndex.ToString());
                break;

            // Informational popups such as PurchaseCompleted or NoInternet just close.
            default:
                HideSubDialog();
                break;
        }
	}

    /// <summary>
    /// Deactivates all three panels first, then enables the requested one; an unlisted value leaves
    /// all of them hidden and logs a warning.
    /// </summary>
    public void ChangePanel(MainScenePanels menu)
    {
        MainPanelObj.SetActive(false);
        LevelSelectorPanelObj.SetActive(false);
		DialogsPanelObj.SetActive(false);

        switch (menu)
        {
            case MainScenePanels.Main:
                MainPanelObj.SetActive(true);
                break;

            case MainScenePanels.LevelSelector:
                LevelSelectorPanelObj.SetActive(true);
                break;

			case MainScenePanels.Dialogs:
				DialogsPanelObj.SetActive(true);
				break;

            default:
                Debug.LogWarning("Please add " + menu);
                break;
        }
    }

    public void UpdateCoinCountGUI()
    {
        // Reads the stored count through ShopManager, so ShopManager.Instance must already exist.
        CoinCountTextGUI.text = ShopManager.Instance.CoinCount.ToString();
    }
    
    /// <summary>
    /// Blocks all UI clicks until a later ShowDialog, HideCurrentDialog, ShowSubDialog or
    /// HideSubDialog re-enables a layer.
    /// </summary>
    public void DisableInput()
    {
        setTouchFocus(MainSceneRaycasters.None);
    }

    /// <summary>
    /// Enables at most one raycaster, so layers underneath stay visible but ignore clicks; an
    /// unlisted value changes nothing and logs a warning.
    /// </summary>
    void setTouchFocus(MainSceneRaycasters raycaster)
    {
        switch (raycaster)
        {
            case MainSceneRaycasters.None:
                PanelsRaycaster.enabled = false;
                DialogsRaycaster.enabled = false;
                SubDialogsRaycaster.enabled = false;
                break;

            case MainSceneRaycasters.PanelsRaycaster:
                PanelsRaycaster.enabled = true;
                DialogsRaycaster.enabled = false;
                SubDialogsRaycaster.enabled = false;
                break;

            case MainSceneRaycasters.DialogsRaycaster:
                PanelsRaycaster.enabled = false;
                DialogsRaycaster.enabled = true;
                SubDialogsRaycaster.enabled = false;
                break;

            case MainSceneRaycasters.SubDialogsRaycaster:
                PanelsRaycaster.enabled = false;
                DialogsRaycaster.enabled = false;
                SubDialogsRaycaster.enabled = true;
                break;

            default:
                Debug.LogWarning("Please add " + raycaster);
                break;
        }
    }

    /// <summary>
    /// Moves input to the dialog layer, then activates the chosen dialog; an unlisted value keeps
    /// whatever dialog was stored last.
    /// </summary>
    public void ShowDialog(MainSceneDialogs dialog)
    {
        setTouchFocus(MainSceneRaycasters.DialogsRaycaster);

        switch (dialog)
        {
            case MainSceneDialogs.Credits:
                _currentDialogGameObject = CreditsDialog;
                break;

            default:
                Debug.LogWarning("Please add " + dialog);
                break;
        }

        _currentDialogGameObject.SetActive(true);
    }

    public void HideCurrentDialog()
    {
        // Relies on a prior ShowDialog having set _currentDialogGameObject.
        _currentDialogGameObject.SetActive(false);
        setTouchFocus(MainSceneRaycasters.PanelsRaycaster);
    }

	public void ShowSubDialog(MainSceneSubDialogs subDialog)
	{
        // Stored before anything is shown so that a click can never be matched against the
        // previous popup's kind.
        _currentSubDialog = subDialog;
        setTouchFocus(MainSceneRaycasters.SubDialogsRaycaster);
		switch (subDialog)
		{
            case MainSceneSubDialogs.VideoAdAsk:
                // The coin amount is appended to the second line, and true requests the yes/no
                // button pair instead of the single confirm button.
                MySceneSubDialogWindow.Show("ﻭ ﺪﯿﻨﯿﺒﺑ ﯽﺗﺎﻐﯿﻠﺒﺗ ﻢﻠﯿﻓ ﺪﯾﺭﺍﺩ ﺖﺳﻭﺩ",
                    "؟ﺪﯾﺮﯿﮕﺑ ﻩﺰﯾﺎﺟ ﻪﻜﺳ " + ShopManager.Instance.VideoCoin, true);
                break;

            case MainSceneSubDialogs.NoVideoAvailable:
                MySceneSubDialogWindow.Show(".ﺖﺴﯿﻧ ﻩﺩﺎﻣﺁ ﯽﺗﺎﻐﯿﻠﺒﺗ ىﻮﺋﺪﯾﻭ ﭻﯿﻫ", ".ﺪﯿﻨﻛ ﺵﻼﺗ ﺍﺪﻌﺑ ﺎﻔﻄﻟ");
                break;

            case MainSceneSubDialogs.VideoAdCanceled:
                MySceneSubDialogWindow.Show("ﺪﯾﺎﺑ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ", ".ﺪﯿﻨﯿﺒﺑ ﺎﻬﺘﻧﺍ ﺎﺗ ﺍﺭ ﻮﺋﺪﯾﻭ");
                break;

            case MainSceneSubDialogs.VideoAdCompleted:
                // An empty second line makes SubDialogWindow show the first line centered.
                MySceneSubDialogWindow.Show(".ﺪﺷ ﺖﻓﺎﯾﺭﺩ ﻩﺰﯾﺎﺟ ﻪﻜﺳ " + ShopManager.Instance.VideoCoin, string.Empty);
                break;

            case MainSceneSubDialogs.PurchaseCompleted:
                MySceneSubDialogWindow.Show(".ﺪﺷ ﻡﺎﺠﻧﺍ ﺖﯿﻘﻓﻮﻣ ﺎﺑ ﺪﯾﺮﺧ", string.Empty);
                break;

            case MainSceneSubDialogs.PurchaseFailed:
                MySceneSubDialogWindow.Show("ﺶﻨﻛﺍﺮﺗ ﺭﺩ ﺎﻄﺧ", string.Empty);
                break;

            case MainSceneSubDialogs.ExitGame:
                MySceneSubDialogWindow.Show("؟ﺪﯾﻮﺷ ﯽﻣ ﺝﺭﺎﺧ ىﺯﺎﺑ ﺯﺍ", string.Empty, true);
                break;

            case MainSceneSubDialogs.Level2ComingSoon:
                MySceneSubDialogWindow.Show("ﺎﻨﯾﺍ ﺖﻤﺸﺣ ﻪﻧﻮﺧ", "!ﺪﺷ ﺪﻫﺍﻮﺧ ﻪﻓﺎﺿﺍ ىﺪﻌﺑ ﺖﯾﺪﭘﺁ ﺭﺩ");
                break;

            case MainSceneSubDialogs.LevelUnlockedWithCoins:
                MySceneSubDialogWindow.Show(".ﺪﺷ ﺩﺍﺯﺁ ﻪﻠﺣﺮﻣ ﻦﯾﺍ", string.Empty);
                break;

            case MainSceneSubDialogs.Rate:
                MySceneSubDialogWindow.Show("ﺩﺭﻮﻣ ﺭﺩ ﻥﻮﺗﺮﻈﻧ", "!؟ﻪﯿﭼ ﺎﻗﺁﺮﻐﺻﺍ ﻥﺎﻤﻬﻣ", true);
                break;

            case MainSceneSubDialogs.AskToShowLearning:
                MySceneSubDialogWindow.Show("ىﺯﺎﺑ ﯽﯾﻮﺋﺪﯾﻭ ﺵﺯﻮﻣﺁ ﺪﯾﺍﻮﺧ ﯽﻣ", "؟ﺪﯿﻨﯿﺒﺑ ﺕﺍﺭﺎﭘﺁ ﺖﯾﺎﺳ ﺭﺩ ﻭﺭ", true);
                break;

            case MainSceneSubDialogs.TelegramCoins:
                MySceneSubDialogWindow.Show(".ﺪﺷ ﺖﻓﺎﯾﺭﺩ ﻥﺎﮕﯾﺍﺭ ﻪﻜﺳ " + ShopManager.Instance.TelegramCoins, string.Empty);
                break;

            case MainSceneSubDialogs.InstagramCoins:
                MySceneSubDialogWindow.Show(".ﺪﺷ ﺖﻓﺎﯾﺭﺩ ﻥﺎﮕﯾﺍﺭ ﻪﻜﺳ " + ShopManager.Instance.InstagramCoins, string.Empty);
                break;

            case MainSceneSubDialogs.NoInternet:
                MySceneSubDialogWindow.Show(".ﺪﯿﺘﺴﯿﻧ ﻞﺼﺘﻣ ﺖﻧﺮﺘﻨﯾﺍ ﻪﺑ ﺎﻤﺷ", string.Empty);
                break;

            case MainSceneSubDialogs.ComingSoon:
                MySceneSubDialogWindow.Show(".ﺪﺷ ﺪﻫﺍﻮﺧ ﻪﻓﺎﺿﺍ ىﺩﻭﺯ ﻪﺑ", string.Empty);
                break;

            case MainSceneSubDialogs.NoCoinGoBazaar:
                MySceneSubDialogWindow.Show(".ﺪﯾﺭﺍﺪﻧ ﻪﻠﺣﺮﻣ ﻥﺩﺮﻛ ﺯﺎﺑ ىﺍﺮﺑ ﯽﻓﺎﻛ ﻪﻜﺳ", ".ﺪﯾﻮﺷ ﯽﻣ ﻞﻘﺘﻨﻣ ﺪﯾﺮﺧ ﻪﺤﻔﺻ ﻪﺑ");
                break;

            default:
                Debug.LogWarning("Please add " + subDialog);
                break;
        }
	}

    /// <summary>
    /// Closes the popup and gives input back to whichever layer is now on top.
    /// </summary>
    public void HideSubDialog()
    {
        MySceneSubDialogWindow.Hide();

        // Unity's GameObject-to-bool conversion is false for both null and destroyed objects, so
        // this covers never having opened a dialog.
        if (_currentDialogGameObject && _currentDialogGameObject.activeSelf)
        {
            setTouchFocus(MainSceneRaycasters.DialogsRaycaster);
        }
        else
        {
            setTouchFocus(MainSceneRaycasters.PanelsRaycaster);
        }
    }
}
