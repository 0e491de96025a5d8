/// <summary>
/// Only member, so every default-initialised field of this type reads Credits.
/// </summary>
public enum MainSceneDialogs
{
  Credits,
}
