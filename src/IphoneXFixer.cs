using UnityEngine;

public class IphoneXFixer : MonoBehaviour {

    /// <summary>Tall screens: height over width above 2.</summary>
    public bool IsIphoneX() {
        return (float)Screen.height / Screen.width > 2f;
    }
}
