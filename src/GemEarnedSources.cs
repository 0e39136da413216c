/// <summary>
/// Where added gems came from; each name goes to analytics and TGAdjust.
/// </summary>
public enum GemEarnedSources {
    GemStore,
    IAP,
    WelcomeGift,
    RewardedAdWatched
}
