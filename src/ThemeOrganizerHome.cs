/*
 * Switches the home screen between the winter and default themes and keeps the selected skin
 * consistent with them. ChangeTheme, run from Start and also public, toggles paired winter and
 * default panels. Under winter it forces skin 0 and remembers the old skin in
 * selectedSkinIndex_PreviousSelection; on the default theme it restores that skin, saving
 * preferences whenever it changes them. It then reapplies the skin and refreshes the skin button.
 * Update clears the static ghost flag and pulses the winter tab image while that theme is new.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeOrganizerHome : MonoBehaviour {

    public GameObject pnlBackgroundWinter;
    public GameObject pnlBackgroundHome;

    public GameObject txtHighscore;

    public GameObject pnlButtonHolderWinter;
    public GameObject pnlButtonHolderHome;

    public GameObject pnlShamanNormal;
    public GameObject pnlShamanWinter;

    public GameObject pnlCatSkinButton;

    public GameObject pnlLockMask_Winter;

    public Button tabBtnGoToWinter;


    public GameObject SkinSelectButton;

    public GameObject imgWinterTheme;

    /// <summary>
    /// True only on the default theme when the winter tab is unlocked and winterThemeUsed is false;
    /// drives the pulse in Update.
    /// </summary>
    private bool isWinterThemeNew;

    public GameObject sprShamanGhost;
    /// <summary>
    /// Static, so it outlives this instance; Start shows the ghost from it and the first Update
    /// resets it, so each set shows the ghost once.
    /// </summary>
    public static bool hasShamanGhost;
    
    // Use this for initialization
    void Start () {
        sprShamanGhost.SetActive(hasShamanGhost);
        
        ChangeTheme();        
    }

    public void ChangeTheme()
    {
        // Reset on every call so switching to winter stops the pulse.
        isWinterThemeNew = false;
        if (GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme == "winter")
        {
            txtHighscore.GetComponent<Shadow>().effectColor = new Color(0.02745098f, 0.043137256f, 0.2f, 0.40392157f);
            pnlBackgroundWinter.SetActive(true);
            pnlBackgroundHome.SetActive(false);

            pnlButtonHolderWinter.SetActive(true);
            pnlButtonHolderHome.SetActive(false);

            pnlShamanWinter.SetActive(true);
            pnlShamanNormal.SetActive(false);


            pnlCatSkinButton.SetActive(false);

            //winter theme only can use the default skin
            if (GameData.SingleInstance.CurrentUserPref.selectedSkinIndex != 0)
            {
                // Example: skin 1 becomes previous 1 and current 0, then is saved; if the skin is
                // already 0 nothing is written.
                GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection = GameData.SingleInstance.CurrentUserPref.selectedSkinIndex;
                GameData.SingleInstance.CurrentUserPref.selectedSkinIndex = 0;
                IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
            }
        }
        else
        {
            txtHighscore.GetComponent<Shadow>().effectColor = new Color(0.43529412f, 0.03137255f, 0.078431375f, 0.40392157f);
            pnlBackgroundWinter.SetActive(false);
            pnlBackgroundHome.SetActive(true);

            pnlButtonHolderWinter.SetActive(false);
            pnlButtonHolderHome.SetActive(true);

            pnlShamanWinter.SetActive(false);
            pnlShamanNormal.SetActive(true);

            pnlCatSkinButton.SetActive(true);

            // A ShamanRank below 3 locks the winter tab; 3 or more unlocks it.
            if (GameData.SingleInstance.CurrentUserPref.ShamanRank < 3)
            {
                pnlLockMask_Winter.SetActive(true);
                tabBtnGoToWinter.interactable = false;
            }
            else
            {
                pnlLockMask_Winter.SetActive(false);
                tabBtnGoToWinter.interactable = true;
                isWinterThemeNew = !GameData.SingleInstance.CurrentUserPref.winterThemeUsed;
                // The first child acts as a new-marker while the winter theme has not been used.
                imgWinterTheme.transform.GetChild(0).gameObject.SetActive(isWinterThemeNew);
            }

            // Trace: after winter left current 0 and previous 1, they differ and previous is above
            // 0, so current returns to 1. With previous 0 and current 1, previous becomes 1
            // instead. Either way both end equal and are saved.
            if (GameData.SingleInstance.CurrentUserPref.selectedSkinIndex != GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection)
            {
                if (GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection > 0)
                {
                    GameData.SingleInstance.CurrentUserPref.selectedSkinIndex = GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection;
                }
                else
                {  
                    GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection = GameData.SingleInstance.CurrentUserPref.selectedSkinIndex;
                }
                IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
            }
        }
        // Runs for both themes, after any preference change above.
        SingletonManager.Instance.SkinManager.ChangeSkin();
    SkinSelectButton.GetComponent<SkinSelectButton>().ChangeStatus();
    }

    // Update is called once per frame
    void Update () {
	    if(hasShamanGhost)
        {
            hasShamanGhost = false;
        }

        if (isWinterThemeNew)
        {
            // Scale swings between 0.90 and 1.00 (0.95 ± 0.05); at 5 radians per second one cycle
            // takes about 1.26 s.
            float wantedNewScale = 0.95f + 0.05f * Mathf.Sin(Time.time * 5f);
            imgWinterTheme.GetComponent<RectTransform>().localScale = new Vector3(wantedNewScale, wantedNewScale, 1f);
        }
    }




   


}
