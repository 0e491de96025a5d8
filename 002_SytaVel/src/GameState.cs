/// <summary>
/// Implicit values follow declaration order, zero being StartGame, the default for fields.
/// </summary>
public enum GameState
{
  StartGame,
  LooseAndWaitForGameOver,
  GameOver,
}
