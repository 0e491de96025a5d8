using System;

namespace TapsellSDK
{
  /// <summary>
  /// The result of a finished ad, which is given back when a non-cancelable ad is closed, and is in the form of a serializable class.
  /// </summary>
  [Serializable]
  public class TapsellAdFinishedResult
  {
    /// <summary>
    /// The adId of the shown ad.
    /// </summary>
    public string adId;
    
    /// <summary>
    /// The ZoneId of the shown ad.
    /// </summary>
    public string zoneId;
    
    /// <summary>
    /// Indicates whether the ad has been completed or is still in progress.
    /// </summary>
    public bool completed;
    
    /// <summary>
    /// Indicates whether the ad has been rewarded or not.
    /// </summary>
    public bool rewarded;
  }
}
