public enum MainSceneRaycasters
{
  /// <summary>
  /// None is zero, so an unassigned field of this type means None.
  /// </summary>
  None,
  PanelsRaycaster,
  DialogsRaycaster,
  SubDialogsRaycaster,
}
