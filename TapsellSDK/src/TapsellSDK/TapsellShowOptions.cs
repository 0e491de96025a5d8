namespace TapsellSDK
{
  /// <summary>
  /// The ad show options set.
  /// </summary>
  public class TapsellShowOptions
  {
    /// <summary>
    /// Controls the back button, when set to true you'll be unable to use back button to close the ad.
    /// </summary>
    public bool backDisabled;

    /// <summary>
    /// Controls the ad's appearance, when enabled, ad's appearance will change to a full screen experience.
    /// </summary>
    public bool immersiveMode;
    
    /// <summary>
    /// Controls the ad dialog appearance, when enabled, ad will appear as a modal dialog.
    /// </summary>
    public bool showDialog;
    
    /// <summary>
    /// ROTATION_... constant specifies the ad orientation.
    /// </summary>
    public int rotationMode = ROTATION_UNLOCKED;
    
    /// <summary>
    /// ROTATION_LOCKED_PORTRAIT constant specifies portrait orientation.
    /// </summary>
    public static int ROTATION_LOCKED_PORTRAIT = 1;
    
    /// <summary>
    /// ROTATION_LOCKED_LANDSCAPE constant specifies landscape orientation.
    /// </summary>
    public static int ROTATION_LOCKED_LANDSCAPE = 2;
    
    /// <summary>
    /// ROTATION_UNLOCKED constant specifies free orientation.
    /// </summary>
    public static int ROTATION_UNLOCKED = 3;
    
    /// <summary>
    /// ROTATION_LOCKED_REVERSED_PORTRAIT constant specifies reversed portrait orientation.
    /// </summary>
    public static int ROTATION_LOCKED_REVERSED_PORTRAIT = 4;
    
    /// <summary>
    /// ROTATION_LOCKED_REVERSED_LANDSCAPE constant specifies reversed landscape orientation.
    /// </summary>
    public static int ROTATION_LOCKED_REVERSED_LANDSCAPE = 5;
  }
}
