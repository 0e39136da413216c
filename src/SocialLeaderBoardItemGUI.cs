/*
 * Fills one social leaderboard row: callers set score, name and fbId, then call SetupItem, which
 * shows the first name and score and starts loading the profile picture into imgPhoto.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class SocialLeaderBoardItemGUI : MonoBehaviour
{
    public GameObject txtName;
    public GameObject txtScore;
    public GameObject imgPhoto;

    public long score;
    public string name;
    public string fbId;

    public void SetupItem()
    {
        this.txtName.GetComponent<Text>().text = UtilitySlidey.GetFirstName(name);
        this.txtScore.GetComponent<Text>().text = score.ToString();

        //the image
        StartCoroutine(UtilitySlidey.getFBPicture(fbId, imgPhoto, "300"));
    }
}
