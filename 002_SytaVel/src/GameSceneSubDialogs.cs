/// <summary>
/// Implicit numbering from zero; new members go at the end to keep existing values.
/// </summary>
public enum GameSceneSubDialogs
{
  VideoAdCanceled,
  VideoAdCompleted,
}
