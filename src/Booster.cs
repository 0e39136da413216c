/// <summary>
/// One booster's kind, owned count and unlock flag, saved with the user data.
/// </summary>
public class Booster {
    public BoosterName BoosterName;
    public int Count = 0;
    public bool Unlocked = false;
}
