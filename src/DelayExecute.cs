/*
 * Runs an action once after delay seconds, timed by a LeanTween delayed call.
 */
using System;

public static class DelayExecute {

    public static void ExecuteAfter(Action action, float delay) {
        LeanTween.delayedCall(delay, action);
    }
}
