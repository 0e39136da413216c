/*
 * Shares the player's score or a game link through the native share sheet, and can capture the
 * game-over panel as a PNG. Share_Clicked records an analytics event, then calls ShareHighscore.
 * PostScreenshot2 hides btnShareToHide during the capture, and ShowShareAgain shows it again after
 * a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

using UnityEngine.Analytics;

public class Sharing : MonoBehaviour
{

    private bool _captureScreenShot = false;

    public GameObject btnShareToHide;
	
    public void Share_Clicked()
    {
        Debug.Log("!!Share Clicked");
        _captureScreenShot = true;
        Analytics.CustomEvent("Scoreshared", new Dictionary<string, object>
          {
              {"shared",true}
          });
        ShareHighscore();
    }

    private IEnumerator PostScreenshot2()
    {
        btnShareToHide.SetActive(false);
        // Waiting for the end of the frame lets ReadPixels read a finished frame in which the
        // share button is already hidden.
        yield return new WaitForEndOfFrame();
        GameObject pnl = GameObject.Find("pnlGameOverTop");
        Vector3[] corners = new Vector3[4];
        pnl.GetComponent<RectTransform>().GetWorldCorners(corners);
        // GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so corners 0 to
        // 1 give the height and corners 0 to 2 the width; for example, (100,200), (100,800) and
        // (500,800) give 400 by 600.
        Vector3 corner0 = Camera.main.WorldToScreenPoint(corners[0]);
        Vector3 corner1 = Camera.main.WorldToScreenPoint(corners[1]);
        Vector3 corner2 = Camera.main.WorldToScreenPoint(corners[2]);
        float height = corner1.y - corner0.y;
        float width = corner2.x - corner0.x;
        // The int casts drop any fractional pixels, so the texture can be up to one pixel smaller
        // than the panel on each axis.
        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(corner0.x, corner0.y, width, height), 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        File.WriteAllBytes(Application.persistentDataPath + "/savedShare.png", bytes);
        string appStoreLocation = GameData.SingleInstance.GameRateUrlAndroid;
        UM_ShareUtility.ShareMedia("Slidey HighScore", "Check out my highscore! #slidey " + appStoreLocation, tex);
        Destroy(tex);
        // The share button stays hidden for five seconds after the share starts.
        StartCoroutine(ShowShareAgain(5.0f));

    }
	
	public void ShareHighscore()
	{
        string sharingText = "I scored " + GameData.SingleInstance.CurrentScore + " #slidey "+ GameData.SingleInstance.GameRateUrlUnified; 

		var nativeShare = new NativeShare();
		nativeShare.SetText(sharingText);
		nativeShare.Share();
	}
	
	public void ShareTheGame()
	{
        string sharingText = "Check out this awesome game #slidey :" + GameData.SingleInstance.GameRateUrlUnified;  

		var nativeShare = new NativeShare();			
		nativeShare.SetTitle("Slidey Game").SetText(sharingText).Share();
	}

    public IEnumerator ShowShareAgain(float delay)
    {
        yield return new WaitForSeconds(delay);
        btnShareToHide.SetActive(true);
    }

}
