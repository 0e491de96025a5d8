/// <summary>
/// Values are implicit from zero; Unity serializes enums as integers, so order matters.
/// </summary>
public enum MainScenePanels
{
  Main,
  LevelSelector,
  Dialogs,
}
