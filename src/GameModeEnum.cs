/// <summary>
/// The play modes held in GameData.GameMode, where Normal is the default.
/// </summary>
public enum GameModeEnum {
    Normal,
    TimeBased,
    MoveBased
}
