/// <summary>
/// Single member takes value zero, which is also this enum's default value.
/// </summary>
public enum GameScenePanels
{
  GameGui,
}
