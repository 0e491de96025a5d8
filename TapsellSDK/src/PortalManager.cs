/*
 * Holds the store portal the build targets, in the static MyPortal, along with per-store ids used
 * to open store pages. OpenMoreGames and OpenRatePage build a store-specific address from those
 * ids, and the Bazaar rate page goes through an Android intent instead of OpenURL. IsGameReleased
 * decides a release flag per portal, and Instance exposes the last PortalManager to wake.
 */
using UnityEngine;

public enum PortalNames { Apple, Play, Bazaar, PlayBazaar }

public class PortalManager : MonoBehaviour
{
    /// <summary>
    /// Static, so AdManager.Awake reads it without an instance. Changing it after ads are set up
    /// does not rebuild them.
    /// </summary>
    public static PortalNames MyPortal = PortalNames.Bazaar;
    public bool IsPaidVersion;
    public string FacebookPage;

    public string IOSFreeId = "iOS id";
    public string IOSPaidId = "iOS paid id";

    public string AppleBundleIdentifier = "com.Company.EnglishProductName";
    public string EnglishBundleIdentifier = "com.Company.EnglishProductName";
    public string PersianBundleIdentifier = "com.Company.PersianProductName";

    public string iOSDeveloperName = "name";
    public string AndroidPublisherName = "name";
    public string BazaarDeveloperId = "id";
    public int BundleVersionCode = 100;

    public int AppleReleaseDay = 730000;

    public bool IsBazaarReleasedVersion;
    public bool IsReleasedTest;

    static PortalManager _reference;
    public static PortalManager Instance { get { return _reference; } }
    void Awake()
    {
        _reference = this;
    }

    public string GetIOSId()
    {
        return IsPaidVersion ? IOSPaidId : IOSFreeId;
    }
    public void OpenMoreGames()
    {
        // Every PortalNames value has a case, so link is set before OpenURL is called.
        string link = null;
        switch (MyPortal)
        {
            case PortalNames.Apple:
                link = "itms-apps://itunes.com/apps/" + iOSDeveloperName;
                break;
            case PortalNames.Play:
            case PortalNames.PlayBazaar:
                // The publisher name is wrapped in escaped double quotes inside the query.
                link = "market://search?q=pub:\"" + AndroidPublisherName + "\"";
                break;
            case PortalNames.Bazaar:
                link = "bazaar://collection?slug=by_author&aid=" + BazaarDeveloperId;
                break;
        }
        Application.OpenURL(link);
    }
    public void OpenRatePage()
    {
        switch (MyPortal)
        {
            case PortalNames.Apple:
                break;
            case PortalNames.Play:
                Application.OpenURL("market://details?id=" + EnglishBundleIdentifier);
                break;
            case PortalNames.Bazaar:
                // Builds an EDIT intent for the details address, limits it to the package given to
                // setPackage, and starts it from Unity's current activity. The values returned by
                // the intent's setter calls are ignored.
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_EDIT"));
                intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=" + PersianBundleIdentifier));
                intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");
                AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivityObject.Call("startActivity", intentObject);
                break;
            // Uses the Play-style market address, but with the Persian bundle id, whereas Play
            // uses the English one.
            case PortalNames.PlayBazaar:
                Application.OpenURL("market://details?id=" + PersianBundleIdentifier);
                break;
        }
    }
    public void OpenFacebookPage()
    {
        Application.OpenURL(FacebookPage);
    }
    public bool IsGameReleased()
    {
        // In the editor, the inspector flag IsReleasedTest decides, whatever the portal.
        if (Application.isEditor)
        {
            return IsReleasedTest;
        }

        if (MyPortal == PortalNames.Apple)
        {
            // Ticks are 100-nanosecond units counted from year 1, so dividing by 864000000000
            // gives whole days. The game counts as released once that day count passes
            // AppleReleaseDay.
            return (int)(System.DateTime.Now.Ticks / 864000000000) > AppleReleaseDay;
        }
        else
        {
            // Play and PlayBazaar always count as released; only Bazaar uses
            // IsBazaarReleasedVersion.
            return MyPortal == PortalNames.Bazaar ? IsBazaarReleasedVersion : true;
        }
    }
}
