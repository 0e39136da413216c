using UnityEngine;

public class Skin {

    public string name;

    public Skin(string name) {
        this.name = name;
    }

    /// <summary>The skin's booster icon (a blank placeholder sprite here).</summary>
    public Sprite GetBoosterIcon(BoosterName booster, SkinBoosterIconType type) {
        return new Sprite { name = name + "_" + booster + "_" + type };
    }
}
