/// <summary>
/// Index into UILoader.prefabs, so this order must match the array's order.
/// </summary>
public enum UIPrefabs {
    panelInfo,
    panelInterstitialFail,
    panelPolicyUpdate,
    panelSkinSelection
}
