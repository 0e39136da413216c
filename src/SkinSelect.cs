/// <summary>
/// The skin choice dialog opened by a SkinSelectButton.
/// </summary>
public class SkinSelect : Dialog {

    private SkinSelectButton skinSelectButton;
    private bool hasPlayButton;

    /// <summary>
    /// Call before any click, since BtnSelectSkin_Clicked calls ChangeStatus on the button kept
    /// here.
    /// </summary>
    public void SetSkinBuyPanel(SkinSelectButton button, bool hasPlayButton) {
        skinSelectButton = button;
        this.hasPlayButton = hasPlayButton;
    }

    /// <summary>
    /// Records the index as both the current and the previous choice, saves, and makes SkinManager
    /// take it before the button refreshes; the index must fit SkinManager's skins array.
    /// </summary>
    public void BtnSelectSkin_Clicked(int skinIndex) {
        GameData.SingleInstance.CurrentUserPref.selectedSkinIndex = skinIndex;
        GameData.SingleInstance.CurrentUserPref.selectedSkinIndex_PreviousSelection = skinIndex;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        SingletonManager.Instance.SkinManager.ChangeSkin();
        skinSelectButton.ChangeStatus();
        skinSelectButton.InitSkinChangedEffect();
        Hide();
    }
}
