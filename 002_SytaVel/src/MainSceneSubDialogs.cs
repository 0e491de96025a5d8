/// <summary>
/// Implicit numbering; inserting a member mid-list shifts every later member's integer value.
/// </summary>
public enum MainSceneSubDialogs
{
  VideoAdAsk,
  NoVideoAvailable,
  VideoAdCanceled,
  VideoAdCompleted,
  PurchaseCompleted,
  PurchaseFailed,
  ExitGame,
  Level2ComingSoon,
  LevelUnlockedWithCoins,
  Rate,
  AskToShowLearning,
  TelegramCoins,
  InstagramCoins,
  NoInternet,
  ComingSoon,
  NoCoinGoBazaar,
}
