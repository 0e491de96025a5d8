/// <summary>
/// Members number implicitly from zero, so reordering changes their stored integer values.
/// </summary>
public enum GameSceneRaycasters
{
  PanelsRaycaster,
  DialogsRaycaster,
  SubDialogsRaycaster,
}
