/*
 * Runs the tutorial's skin choice. Each button writes a fixed skin index into the shared user
 * preferences and copies it into the previous-selection field. It then saves, applies the skin,
 * tells the level loader to resume the tutorial, hides the dialog and logs the choice. Start logs
 * that the tutorial variant of the skin selector was opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSelectTutorial : Dialog
{
    public GameObject LevelLoaderReference;

    void Start ()
    {
        TGAdjust.inst.LogSkinButtonClicked(TGAdjust.SkinSelectionButton.TUTORIAL);
    }

    public void BtnSelectClassicSkin_Clicked()
    {
        GameData.SingleInstance.CurrentUserPref.selectedSkinIndex = 0;
        // Keeping both fields equal means the home theme logic sees no earlier skin to restore.
        GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection = GameData.SingleInstance.CurrentUserPref.selectedSkinIndex;
        ContinueTutorialWithSelectedSkin();
        TGAdjust.inst.LogSkinSelected(0);
    }
    public void BtnSelectNekoSkin_Clicked()
    {
        GameData.SingleInstance.CurrentUserPref.selectedSkinIndex = 1;
        GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection = GameData.SingleInstance.CurrentUserPref.selectedSkinIndex;
        ContinueTutorialWithSelectedSkin();
        TGAdjust.inst.LogSkinSelected(1); //Neko
    }

    /// <summary>
    /// The preference is saved and the skin applied before the level loader continues, and the
    /// dialog hides last.
    /// </summary>
    private void ContinueTutorialWithSelectedSkin()
    {
        SingletonManager.Instance.SoundTrigger.PlayButtonClick();
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        SingletonManager.Instance.SkinManager.ChangeSkin();
        LevelLoaderReference.GetComponent<LevelLoaderScreen>().SkinSelectedContinueTutorial();
        this.Hide();
    }
}
