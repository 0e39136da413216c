/*
 * Saves a screenshot named by the local time to the persistent data folder and hides the trigger
 * button for half a second; CreateNewRow separately asks the game engine for a new row.
 */
using UnityEngine;
using System.Collections;
using System;

public class TakeScreenshot : MonoBehaviour
{
    public GameObject Button_ScreenShot;

    public void btn_TakeScreenShot()
    {
        Button_ScreenShot.SetActive(false);
        StartCoroutine(WaitThenActivate(0.5f));
        // CaptureScreenshot writes at the end of the frame, by which time the button is already
        // inactive; the yyyyMMddHHmmss name gives one file per second.
        Application.CaptureScreenshot(Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
    }

    private IEnumerator WaitThenActivate(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Button_ScreenShot.SetActive(true);
    }

    public void CreateNewRow()
    {
        SingletonManager.Instance.Main.gameEngine.CreateRowWithNextRow(true);
    }
}
