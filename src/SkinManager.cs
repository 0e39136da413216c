using UnityEngine;

/// <summary>
/// The player's skins: 0 is the classic one, 1 the neko one.
/// </summary>
public class SkinManager : MonoBehaviour {

    public Skin[] skins = { new Skin("classic"), new Skin("neko") };
    private Skin currentSkin;

    /// <summary>Makes the saved selectedSkinIndex's skin the current one.</summary>
    public void ChangeSkin() {
        currentSkin = skins[GameData.SingleInstance.CurrentUserPref.selectedSkinIndex];
        Debug.Log("Skin changed to " + currentSkin.name);
    }

    public Skin GetCurrentSkin() {
        if (currentSkin == null) {
            ChangeSkin();
        }
        return currentSkin;
    }
}
