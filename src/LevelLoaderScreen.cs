using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoaderScreen : MonoBehaviour {

    /// <summary>The tutorial's skin is chosen: the game starts.</summary>
    public void SkinSelectedContinueTutorial() {
        SceneManager.LoadScene("Game");
    }
}
