using System;
using UnityEngine;

/// <summary>
/// Runs the screen's action for the Back key: the override while one is set, else the default.
/// </summary>
public class BackButtonAction : MonoBehaviour {

    private Action defaultAction;
    private Action overrideAction;

    public void SetDefaultAction(Action action) {
        defaultAction = action;
    }

    public void SetOverrideAction(Action action) {
        overrideAction = action;
    }

    public void DeleteOverrideAction() {
        overrideAction = null;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (overrideAction != null) {
                overrideAction();
            } else if (defaultAction != null) {
                defaultAction();
            }
        }
    }
}
