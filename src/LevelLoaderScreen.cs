using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoaderScreen : MonoBehaviour {

    /// <summary>Outside the tutorial, the game's play commands go on to the game.</summary>
    void Start() {
        if (GameData.SingleInstance.TutorialMode) return;
        var command = GameData.SingleInstance.CurrentSceneCommand;
        if (command != null && (command.Command == SceneCommandEnum.LoadGameSingle || command.Command == SceneCommandEnum.LoadLevelChallenge)) {
            SceneManager.LoadScene("Game");
        }
    }

    /// <summary>The tutorial's skin is chosen: the game starts.</summary>
    public void SkinSelectedContinueTutorial() {
        SceneManager.LoadScene("Game");
    }
}
