using UnityEngine;

/// <summary>
/// The XP each shaman rank needs.
/// </summary>
public class RankUtility {

    private static RankUtility _singleInstance = null;

    public static RankUtility Instance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new RankUtility();
            }
            return _singleInstance;
        }
    }

    private int[] neededXpByRank = { 100, 250, 500, 1000, 2000, 3500, 5000, 7500, 10000 };

    /// <summary>The XP the rank needs; ranks past the table need as much as the last.</summary>
    public int GetNeededXPInCurrentRank(int rank, int xp) {
        return neededXpByRank[Mathf.Clamp(rank, 0, neededXpByRank.Length - 1)];
    }

    /// <summary>The share of the rank done, from 0 to 1.</summary>
    public float CalculateXpPercentInCurrentRank(int rank, int xp) {
        return Mathf.Clamp((float)xp / GetNeededXPInCurrentRank(rank, xp), 0f, 1f);
    }
}
