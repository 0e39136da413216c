using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rank circle on the home screen: the rank and the XP done in it.
/// </summary>
public class XPRankCircle : MonoBehaviour {

    public GameObject txtRank;
    public GameObject txtXp;

    public void InitiateHome(int fromXp, int toXp, int rank, int xp, bool animate) {
        txtRank.GetComponent<Text>().text = rank.ToString();
        txtXp.GetComponent<Text>().text = xp + "/" + RankUtility.Instance.GetNeededXPInCurrentRank(rank, xp);
    }
}
