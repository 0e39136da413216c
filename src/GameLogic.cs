/// <summary>
/// The state of the level being played.
/// </summary>
public class GameLogic {

    private static GameLogic _singleInstance = null;

    public static GameLogic SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new GameLogic();
            }
            return _singleInstance;
        }
    }

    public bool isRevival = false;
    /// <summary>Null while the level goes on.</summary>
    public bool? levelOver = null;
    /// <summary>Set by each move; WinterUtility rolls for a frozen block once per move.</summary>
    public bool NewMoveMade_ForWinter = false;
    /// <summary>The board's row count.</summary>
    public int TopBlock = 0;
}
