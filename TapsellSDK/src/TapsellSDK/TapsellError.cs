using System;

namespace TapsellSDK
{
  /// <summary>
  /// The error which is thrown by SDK, in the form of a serializable class.
  /// </summary>
  [Serializable]
  public class TapsellError
  {
    /// <summary>
    /// The error description.
    /// </summary>
    public string error;
    
    /// <summary>
    /// The ZoneId in which the error occured.
    /// </summary>
    public string zoneId;
  }
}
