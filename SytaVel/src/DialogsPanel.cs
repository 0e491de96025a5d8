/*
 * Builds a paged grid of dialog audio buttons, one button per clip, with ColumnCount × RowCount
 * buttons per pack, and lets the user page through the packs and play clips. Start creates every
 * pack and button, shows the first pack, tints the locked buttons and then hides the panel. Clicks
 * arrive through the static DialogAudioBtn click event. A clip plays if its index is below the
 * shop's free index or dialogs are purchased; otherwise a purchase of all dialogs is requested.
 * UpdateBtnsGUI is public and recolours the locked buttons whenever it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogsPanel : MonoBehaviour
{
    public int UnlockUntilLevelIndex = 0;

    public int ColumnCount;
    public int RowCount;

    public float HorizontalDistance;
    public float VerticalDistance;

    public Color LockColor;

    public Text DialogsPriceText;

    public DialogAudioBtn DialogAudioBtnPrefab;
    public GameObject PackParentObjPrefab;

    public GameObject NextPackBtnObj;
    public GameObject PrevPackBtnObj;

    public GameObject BuyBtnObj;

    public AudioClip[] DialogAudioClipsArr;

    /// <summary>
    /// Index of the pack that is currently visible; the next and previous buttons move it by one.
    /// </summary>
    private int _curLevelPack = 0;

    private AudioSource _audio = null;
    private GameObject[] _packParentsArr = null;
    private DialogAudioBtn[] _allDialogsBtnsArr = null;

    void Start()
    {
        DialogsPriceText.text = "ﻥﺎﻣﻮﺗ " + ShopManager.Instance.DialogsPrice;
        DialogAudioBtn.OnDialogAudioBtnClickEvent += DialogAudioBtn_OnDialogAudioBtnClickEvent;

        _audio = GetComponent<AudioSource>();

        // The pack count is the clip count divided by buttons per pack, rounded up; the float cast
        // keeps integer division from truncating. For example, 10 clips in a 3×2 grid gives 10 / 6
        // = 1.67, so 2 packs.
        _packParentsArr = new GameObject[Mathf.CeilToInt(DialogAudioClipsArr.Length / ((float)(ColumnCount * RowCount)))];
        _allDialogsBtnsArr = new DialogAudioBtn[DialogAudioClipsArr.Length];

        int index = 0;

        // Offset from the first cell to the grid's middle, subtracted from every button so each
        // grid is centred on its pack. For example, 3 columns 100 apart give (1.5 - 0.5) × 100 =
        // 100, so the columns sit at -100, 0 and 100.
        Vector3 center = new Vector3((ColumnCount / 2.0f - 0.5f) * HorizontalDistance, -((RowCount / 2.0f - 0.5f) * VerticalDistance), 0);

        for (int h = 0; h < _packParentsArr.Length; h++)
        {
            _packParentsArr[h] = Instantiate(PackParentObjPrefab);
            _packParentsArr[h].name = "pack" + h;

            _packParentsArr[h].transform.SetParent(transform, false);
            _packParentsArr[h].transform.localPosition = Vector3.zero;

            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColumnCount; j++)
                {

                    _allDialogsBtnsArr[index] = Instantiate(DialogAudioBtnPrefab);

                    _allDialogsBtnsArr[index].transform.SetParent(_packParentsArr[h].transform, false);
                    _allDialogsBtnsArr[index].transform.localPosition = new Vector3(j * HorizontalDistance, -i * VerticalDistance, 0) - center;

                    // The post-increment gives this button its own clip index and moves index to
                    // the next slot, so clips are numbered row by row across packs.
                    _allDialogsBtnsArr[index].AudioClipIndex = index++;

                    // Once the last clip has a button, setting all three loop counters to their
                    // limits ends every loop, so the last pack can be only partly filled.
                    if (index > _allDialogsBtnsArr.Length - 1)
                    {
                        h = _packParentsArr.Length;
                        i = RowCount;
                        j = ColumnCount;
                    }
                }
            }
        }

        updatePackGUI();
        UpdateBtnsGUI(ShopManager.Instance.IsDialogsPurchased);

        // OnDisable runs on this call too and stops the audio source that was fetched above.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The event is static, so without this it would keep calling into a destroyed panel.
        DialogAudioBtn.OnDialogAudioBtnClickEvent -= DialogAudioBtn_OnDialogAudioBtnClickEvent;
    }

    void OnDisable()
    {
        // Stops a clip from playing on after the panel is hidden.
        _audio.Stop();
    }

    void DialogAudioBtn_OnDialogAudioBtnClickEvent(int clipIndex)
    {
        // Clips with an index below the shop's free index play without purchase.
        if (clipIndex < ShopManager.Instance.FreeUntilLevelIndex || ShopManager.Instance.IsDialogsPurchased)
        {
            _audio.clip = DialogAudioClipsArr[clipIndex];
            _audio.Play();
        }
        else
        {
            StoreManager.Instance.PurchaseItem("alldialogs");
        }
    }

    public void OnBackClick()
    {
        MainScene.Instance.ChangePanel(MainScenePanels.Main);
        MainManager.Instance.PlayClickAudio();
    }

    public void OnBuyAllDialogsClick()
    {
        StoreManager.Instance.PurchaseItem("alldialogs");
        MainManager.Instance.PlayClickAudio();
    }

    private void updatePackGUI()
    {
        for (int i = 0; i < _packParentsArr.Length; i++)
        {
            _packParentsArr[i].SetActive(false);
        }

        _packParentsArr[_curLevelPack].SetActive(true);

        NextPackBtnObj.SetActive(true);
        PrevPackBtnObj.SetActive(true);

        // Previous is hidden on the first pack and next on the last, so paging can't leave the
        // pack array; with a single pack both are hidden.
        if (_curLevelPack == 0)
        {
            PrevPackBtnObj.SetActive(false);
        }

        if (_curLevelPack == _packParentsArr.Length - 1)
        {
            NextPackBtnObj.SetActive(false);
        }
    }

    public void OnNextLevelPackClick()
    {
        _curLevelPack++;
        updatePackGUI();
        MainManager.Instance.PlayClickAudio();
    }

    public void OnPrevLevelPackClick()
    {
        _curLevelPack--;
        updatePackGUI();
        MainManager.Instance.PlayClickAudio();
    }

    /// <summary>
    /// True hides the buy button and whitens every button from the free index upward, while false
    /// greys them; buttons below the free index are never recoloured here.
    /// </summary>
    public void UpdateBtnsGUI(bool unlock)
    {
        if (unlock)
        {
            BuyBtnObj.SetActive(false);
            for (int i = ShopManager.Instance.FreeUntilLevelIndex; i < _allDialogsBtnsArr.Length; i++)
            {
                _allDialogsBtnsArr[i].MyImage.color = Color.white;
            }

        }

        else
        {
            for (int i = ShopManager.Instance.FreeUntilLevelIndex; i < _allDialogsBtnsArr.Length; i++)
            {

                _allDialogsBtnsArr[i].MyImage.color = Color.gray;
            }
        }
    }
}
