/// <summary>
/// The three booster kinds; GUIManager writes each count to a text named txt plus the kind.
/// </summary>
public enum BoosterName {
    BlowingBrick,
    CleanColor,
    CleanBoard
}
