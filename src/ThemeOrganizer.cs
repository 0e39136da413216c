/*
 * Applies the active theme to the in-game scene. Start reads CurrentActiveTheme once: "winter"
 * shows the winter decorations and background, hides the skin select button and narrows the
 * top-right panel. Any other value does the reverse and refreshes the skin button. Both paths end
 * by having GUIManager write the level background design. ThemeFixForGameOver makes the same
 * choice for the game-over text colour and hill and mountain panels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ThemeOrganizer : MonoBehaviour {

    /// <summary>
    /// Each entry is shown only under the winter theme and hidden otherwise.
    /// </summary>
    public List<GameObject> WinterOnlyDecorations;
    public List<Sprite> WinterInGameBackgroundList;
    public GameObject BackgroundPanel_Default;
    public GameObject BackgroundPanel_Winter;
    public GameObject skinSelectButton;
    public GameObject topRightPanel;

    public List<GameObject> BlockEffectsUnfreeze;
    public GameObject FreezeSnowballRolling;
    public GameObject FreezeSnowBallFalling;
    public GameObject FreezeBlockHitIceEffect;
    public GameObject Effect_SnowStorm_RTL;
    public GameObject Effect_SnowStorm_LTR;

    public GameObject LcGO_txtXPEarned;
    public GameObject LcGO_pnlBgHillsNormal;
    public GameObject LcGO_pnlBgHillsWinter;
    public GameObject LcGO_pnlMountainNormal;
    public GameObject LCGO_pnlMountainWinter;
    // Use this for initialization
    void Start () {
        Debug.Log("ThemeOrganizerStart: CurrentGameActiveTheme" + GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme);
        // The comparison is exact and case-sensitive, so any other value, null included, takes the
        // default path.
        if (GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme == "winter")
        {
            foreach (GameObject go in WinterOnlyDecorations)
            {
                go.SetActive(true);
            }
            BackgroundPanel_Winter.SetActive(true);
            BackgroundPanel_Default.SetActive(false);

            // Only skinSelectButton and topRightPanel are null-checked; every other reference must
            // be assigned.
            if (this.skinSelectButton != null)
            {
                this.skinSelectButton.SetActive(false);
            }

            if (this.topRightPanel != null)
            {
                var rt = this.topRightPanel.GetComponent<RectTransform>();
                // Only the width changes, 180 here against 250 in the default theme; the height is
                // kept.
                rt.sizeDelta = new Vector2(180, rt.sizeDelta.y);
            }
        }
        else
        {
            foreach (GameObject go in WinterOnlyDecorations)
            {
                go.SetActive(false);
            }
            BackgroundPanel_Winter.SetActive(false);
            BackgroundPanel_Default.SetActive(true);

            if (this.skinSelectButton != null)
            {
                this.skinSelectButton.SetActive(true);
                this.skinSelectButton.GetComponent<SkinSelectButton>().ChangeStatus();
            }

            if (this.topRightPanel != null)
            {
                var rt = this.topRightPanel.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(250, rt.sizeDelta.y);
            }
        }
        
        // Runs for both themes, after the panels have been switched.
        GUIManager.SingleInstance.WriteProcessCurrentLevelBgDesignonUI();
    }
	
	// Update is called once per frame
	void Update () {

    }

    public void ThemeFixForGameOver()
    {

        if (GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme == "winter")
        {
            LcGO_txtXPEarned.GetComponent<Text>().color = Color.white;
            LcGO_pnlBgHillsNormal.SetActive(false);
            LcGO_pnlBgHillsWinter.SetActive(true);
            LcGO_pnlMountainNormal.SetActive(false);
            LCGO_pnlMountainWinter.SetActive(true);
        }
        else
        {
            // Opaque colour in 0–1 components, about 203, 85, 87 in 8-bit values.
            LcGO_txtXPEarned.GetComponent<Text>().color = new Color(0.79607844f, 0.33333334f, 0.34117648f, 1);
            LcGO_pnlBgHillsNormal.SetActive(true);
            LcGO_pnlBgHillsWinter.SetActive(false);
            LcGO_pnlMountainNormal.SetActive(true);
            LCGO_pnlMountainWinter.SetActive(false);
        }
    }
}
