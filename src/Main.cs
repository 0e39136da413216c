using UnityEngine;

/// <summary>
/// The game scene's controller: its gesture input, its board and the animation queue.
/// </summary>
public class Main : MonoBehaviour {

    public GameObject FingerGesturesScript;
    public bool GameIdle = true;
    public GameEngine gameEngine = new GameEngine();

    void Update() {
        while (AnimManager.SingleInstance.AnimQueue.Count > 0) {
            AnimManager.SingleInstance.AnimQueue.Dequeue().Run();
        }
    }
}
