/*
 * Hides a dialog, then runs its queued callbacks, either at once or after a 0.3 s delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialog that hides at once or after a 0.3 s fade, then runs its hide-complete actions once.
/// </summary>
public class Dialog : MonoBehaviour {

    public enum AnimationType {
        None,
        FadeOut
    }

    public AnimationType animationType = AnimationType.None;
    private List<Action> onHideCompleteActions = new List<Action>();

    public void SetOnHideCompleteAction(Action action) {
        // Drops every queued action, including one HideAndCleanUp added, before adding this one.
        onHideCompleteActions.Clear();
        onHideCompleteActions.Add(action);
    }

    public void AddOnHideCompleteAction(Action action) {
        onHideCompleteActions.Add(action);
    }

    public void Hide() {
        if (animationType == AnimationType.FadeOut) {
            // setIgnoreTimeScale keeps the delay running while time scale is zero, as when paused.
            LeanTween.delayedCall(0.3f, HideCompleted).setIgnoreTimeScale(true);
        } else {
            HideCompleted();
        }
    }

    public void HideAndCleanUp() {
        AddOnHideCompleteAction(() => Destroy(gameObject));
        Hide();
    }

    private void HideCompleted() {
        gameObject.SetActive(false);
        // Copied and cleared before running, so an action that queues another action or calls Hide
        // again doesn't change this loop.
        Action[] actions = onHideCompleteActions.ToArray();
        onHideCompleteActions.Clear();
        foreach (Action action in actions) {
            action();
        }
    }
}
