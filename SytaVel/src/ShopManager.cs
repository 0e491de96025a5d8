using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public int AllLevelsPrice;
    public int DialogsPrice;
    public int CoinPackageCount;
    private string _coinCountString = "CoinCount";
    private string _allLevelPurchasedString = "AllLevelPurchased";
    private string _newAllLevelPurchasedString = "NewAllLevelPurchased";
    private string _dialogsPurchasedString = "DialogsPurchased";
    private string _coinPackagePurchasedString = "CoinPackagePurchased";
    public int VideoCoin;
    public int TelegramCoins, InstagramCoins;

    public int FreeUntilLevelIndex;
    public int[] LevelUnlockCoinsArr;
    public int[] LevelUnlockPricesArr;

    private string telegramCoinsString = "telegramCoins";
    private string instagramCoinsString = "instagramCoins";

    static ShopManager _reference = null;

    public static ShopManager Instance
    {
        get
        {
            return _reference;
        }
    }


    private void Awake()
    {
        _reference = this;

        UnlockLevel(0); //level 1 with index 0 is always open
        UnlockLevel(1);
        UnlockLevel(2);

        if (IsAllLevelPurchased)
        {
            unlockFirst5Levels();
        }

        if (IsNewAllLevelPurchased)
        {
            unlockAllLevels();
        }
    }

    // Use this for initialization
    void Start()
    {
        StoreManager.OnPurchaseFinishedEvent += StoreManager_OnPurchaseFinishedEvent;
    }

    private void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.A))
        {
            onPurchaseSuccessful("level6");
        }
#endif
    }

    void OnDestroy()
    {
        StoreManager.OnPurchaseFinishedEvent -= StoreManager_OnPurchaseFinishedEvent;
    }

	private void StoreManager_OnPurchaseFinishedEvent(PurchaseState state, string itemId)
	{
        switch (state)
        {
            case PurchaseState.Succeed:
                onPurchaseSuccessful(itemId);
                if (MainScene.Instance)
                {
                    MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.PurchaseCompleted);
                }
                break;

            case PurchaseState.Restored:
                onPurchaseSuccessful(itemId);
                break;

            case PurchaseState.FailedOrInvalid:
                if (MainScene.Instance)
                {
                    MainScene.Instance.ShowSubDialog(MainSceneSubDialogs.PurchaseFailed);
                }
                break;

            case PurchaseState.Canceled:
                break;

            case PurchaseState.Pending:
                break;
        }	
	}

    public void onPurchaseSuccessful(string itemId)
    {
        switch (itemId)
        {
            case "level1":
                UnlockLevel(1);
                break;

            case "level2":
                UnlockLevel(2);
                break;

            case "level3":
                UnlockLevel(3);
                break;

            case "level4":
                UnlockLevel(4);
                break;

            case "level5":
                UnlockLevel(5);
                break;

            case "level6":
                UnlockLevel(6);
                break;

            case "level7":
                UnlockLevel(7);
                break;

            case "coinpackage":
                IsCoinPackagePurchased = true;
				CoinCount += CoinPackageCount;
                if (MainScene.Instance)
                {
                    MainScene.Instance.UpdateCoinCountGUI();
                }
                break;
             
            case "all":
                IsAllLevelPurchased = true;
                unlockFirst5Levels();
                break;

            case "newall":
                IsNewAllLevelPurchased = true;
                unlockAllLevels();
                break;

            case "alldialogs":
                IsDialogsPurchased = true;
                if (MainScene.Instance)
                {
                    MainScene.Instance.MyDialogsPanel.UpdateBtnsGUI(true);
                }
                break;
                  
            default:
                Debug.Log("please add product item " + itemId);
                break;
        }

        if (MainScene.Instance)
        {
            MainScene.Instance.MyLevelSelectorPanel.UpdateGUI();
        }
        MainManager.Instance.PurchaseAudio.Play();
    }

    private void unlockFirst5Levels()
    {
        for (int i = 1; i < 5; i++)
        {
            UnlockLevel(i);
        }
    }

    private void unlockAllLevels()
    {
        for (int i = 0; i < MainManager.Instance.NumberOfLevels; i++)
        {
            UnlockLevel(i + 1);
        }
    }

    private string levelUnlockStirng(int levelId)
    {
        return "levelUnlocked" + levelId.ToString();
    }

    public void UnlockLevel(int levelId)
    {
        PlayerPrefs.SetInt(levelUnlockStirng(levelId), 1);
    }

    public bool IsLevelUnlocked(int levelId)
    {
        return PlayerPrefs.GetInt(levelUnlockStirng(levelId), 0) == 1;
    }

	public int CoinCount
	{
		get
		{
			return PlayerPrefs.GetInt(_coinCountString, 0);
		}
		set
		{
			PlayerPrefs.SetInt(_coinCountString, value);
		}
	}

    public bool IsAllLevelPurchased
    {
        get
        {
            return PlayerPrefs.GetInt(_allLevelPurchasedString, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(_allLevelPurchasedString, value ? 1 : 0);
        }
    }

    public bool IsNewAllLevelPurchased
    {
        get
        {
            return PlayerPrefs.GetInt(_newAllLevelPurchasedString, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(_newAllLevelPurchasedString, value ? 1 : 0);
        }
    }

    public bool IsDialogsPurchased
    {
        get
        {
            return PlayerPrefs.GetInt(_dialogsPurchasedString, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(_dialogsPurchasedString, value ? 1 : 0);
        }
    }

    public bool IsCoinPackagePurchased
    {
        get
        {
            return PlayerPrefs.GetInt(_coinPackagePurchasedString, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(_coinPackagePurchasedString, value ? 1 : 0);
        }
    }

    public bool DidGetTelegramCoins
    {
        get
        {
            return PlayerPrefs.GetInt(telegramCoinsString, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(telegramCoinsString, value ? 1 : 0);
        }
    }

    public bool DidGetInstagramCoins
    {
        get
        {
            return PlayerPrefs.GetInt(instagramCoinsString, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(instagramCoinsString, value ? 1 : 0);
        }
    }
}
