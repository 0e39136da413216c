/// <summary>
/// Icon variant passed to Skin.GetBoosterIcon, which puts it in the sprite name.
/// </summary>
public enum SkinBoosterIconType {
    NORMAL
}
