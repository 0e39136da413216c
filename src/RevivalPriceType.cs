/// <summary>
/// How a revival offer is paid, as stored in RevivalObject.
/// </summary>
public enum RevivalPriceType {
    Free,
    IAP,
    RewardedAd
}
