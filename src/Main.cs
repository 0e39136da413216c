using UnityEngine;

/// <summary>
/// The game scene's controller: its gesture input, its board and the animation queue.
/// </summary>
public class Main : MonoBehaviour {

    public GameObject FingerGesturesScript;
    public bool GameIdle = true;
    public GameEngine gameEngine = new GameEngine();

    /// <summary>A new game: no revival used yet; the gems and boosters are shown.</summary>
    void Start() {
        GameData.SingleInstance.RevivalsUsedInThisGame = 0;
        GUIManager.SingleInstance.WriteBoostersGemsToGUI();
    }

    void Update() {
        while (AnimManager.SingleInstance.AnimQueue.Count > 0) {
            AnimManager.SingleInstance.AnimQueue.Dequeue().Run();
        }
    }
}
