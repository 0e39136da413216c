using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shaman figure, wearing the mask of the player's rank.
/// </summary>
public class ShamanRanking : MonoBehaviour {

    public Sprite[] maskSprites;
    private string shownIn;

    /// <summary>Keeps where the shaman is shown ("intro", "game").</summary>
    public void SetForUI(string where) {
        shownIn = where;
    }

    public void WearMask() {
        int rank = GameData.SingleInstance.CurrentUserPref.ShamanRank;
        if (maskSprites != null && maskSprites.Length > 0) {
            GetComponent<Image>().sprite = maskSprites[Mathf.Clamp(rank, 0, maskSprites.Length - 1)];
        }
        Debug.Log("Shaman in " + shownIn + " wears the mask of rank " + rank);
    }
}
