using System;

namespace TapsellSDK
{
  /// <summary>
  /// The result which is given back when an ad is shown, in the form of a serializable class.
  /// </summary>
  [Serializable]
  public class TapsellResult
  {
    /// <summary>
    /// The adId of the shown ad.
    /// </summary>
    public string adId;
    
    /// <summary>
    /// The ZoneId of the shown ad.
    /// </summary>
    public string zoneId;
  }
}
