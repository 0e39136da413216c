using UnityEngine;

public class GuiEventListener : MonoBehaviour {

    /// <summary>The persistent GameCenter object: leaderboard, reminders and interstitial ads.</summary>
    public GameObject ScriptGameObjectGameCenter;
}
