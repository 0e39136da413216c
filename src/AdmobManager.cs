/*
 * Shows an interstitial ad at game over and reacts to the ad's lifecycle callbacks. After
 * enabling, it registers itself with the interstitial adapter through a delayed call, and it
 * removes itself on disable. GameOver_ShowInterstitialAd checks the purchase and play-count gates,
 * shows the ad if it is loaded and logs the outcome. When the ad opens, onOpen pauses time, mutes
 * music and pushes a recovery panel. onClose and onFail undo this. So does the panel's button,
 * which also reports an error. The panel lives in CanvasInterstitialFail, which is cleared on
 * hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Common;
using static AdsRequestHelper;

public class AdmobManager : MonoBehaviour, AdsCallback {

    /// <summary>
    /// Holds the recovery dialog while an ad is open and is null otherwise, so extra hide calls do
    /// nothing.
    /// </summary>
    private GameObject CanvasInterstitialFail;

    /// <summary>
    /// Set only once the delayed call in OnEnable has run; GameOver_ShowInterstitialAd uses it
    /// without a null check.
    /// </summary>
    private AdsAdapter interstitialAd; 

    private void Start() {
        Debug.Log("AdmobManager Start is running..");
    }

    public void onRequest(AdsDriver sender, string networkName){}

    /// <summary>
    /// The gates run in order: a remove-ads purchase exits first, then a total game-end count below
    /// two exits, so counts 0 and 1 never reach the ad check.
    /// </summary>
    public void GameOver_ShowInterstitialAd() {
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased) {
            return;
        }

        int _luckyToss = UnityEngine.Random.Range(1, 11);
        if (GameData.SingleInstance.CurrentUserPref.Count_TotalGameEnd < 2) {
            return;
        }

        // If the ad is loaded it is shown and logged as SUCCESS; otherwise the chance is logged as
        // UNAVAILABLE or PENDING, and nothing is shown.
        if (interstitialAd.isLoaded()) {
            interstitialAd.Show(this);
            TGAdjust.inst.LogInterstitialAds(TGAdjust.InterstitialAdsPlacement.GAME_OVER,
                                        TGAdjust.InterstitialAdsAction.CHANCE,
                                        null,
                                        TGAdjust.ButtonResult.SUCCESS.ToString()
                );

        }else if (!MobileAdsEventExecutor.IsActive() || Application.internetReachability == NetworkReachability.NotReachable) {
            // Not loaded, and either the ads event executor is inactive or the device has no
            // network reachability.
            TGAdjust.inst.LogInterstitialAds(TGAdjust.InterstitialAdsPlacement.GAME_OVER,
                                        TGAdjust.InterstitialAdsAction.CHANCE,
                                        null,
                                        TGAdjust.ButtonResult.UNAVAILABLE.ToString()                            
            );
        }else {
            // Not loaded, although the executor is active and the network is reachable, so the ad
            // counts as still coming rather than unavailable.
            TGAdjust.inst.LogInterstitialAds(TGAdjust.InterstitialAdsPlacement.GAME_OVER,
                                        TGAdjust.InterstitialAdsAction.CHANCE,
                                        null,
                                        TGAdjust.ButtonResult.PENDING.ToString()
            );
            //not loaded.
        }

    }

    /// <summary>
    /// Setting timeScale to 0 freezes gameplay behind the ad. The pushed panel's button restores
    /// time and music if neither onClose nor onFail does.
    /// </summary>
    public void onOpen(AdsDriver sender, string networkName)
    {
        Debug.Log("onInterstitialShow");
        Time.timeScale = 0;
        InterstitialFailShowRecoverPanel();
        SingletonManager.Instance.SoundTrigger.TurnMusicOff();
        
        // An impression carries the network name but no result string.
        TGAdjust.inst.LogInterstitialAds(TGAdjust.InterstitialAdsPlacement.GAME_OVER,
                                            TGAdjust.InterstitialAdsAction.IMPRESSION,
                                            networkName,
                                            null);
    }

    public void onLoad(AdsDriver sender, string networkName)
    {
        Debug.Log("onInterstitialReady");
    }

    /// <summary>
    /// Undoes what onOpen set (panel, time scale, music) but logs no analytics event.
    /// </summary>
    public void onFail(AdsDriver sender, string msg)
    {   
        Debug.Log("onInterstitialFail");
        InterstitialFailHidePanel();
        Time.timeScale = 1;
        SingletonManager.Instance.SoundTrigger.SetMusicOn();
    }

    /// <summary>
    /// Same restoration as onFail, plus a CLOSE event with the network name.
    /// </summary>
    public void onClose(AdsDriver sender, string networkName)
    {
        Debug.Log("onInterstitialDismiss");
        InterstitialFailHidePanel();
        Time.timeScale = 1;
        SingletonManager.Instance.SoundTrigger.SetMusicOn();

        TGAdjust.inst.LogInterstitialAds(TGAdjust.InterstitialAdsPlacement.GAME_OVER, 
                                            TGAdjust.InterstitialAdsAction.CLOSE, 
                                            networkName,
                                            null);
    }

    /// <summary>
    /// Only logs the click; time, music and the panel are left as onOpen set them.
    /// </summary>
    public void onClick(AdsDriver sender, string networkName)
    {
        TGAdjust.inst.LogInterstitialAds(TGAdjust.InterstitialAdsPlacement.GAME_OVER, 
                                            TGAdjust.InterstitialAdsAction.CLICK, 
                                            networkName,
                                            null);
    }

    public void onReward(AdsDriver sender, string networkName){}

    public void ShowNativePopup(string title_message) {
        if (title_message.IndexOf("_") == -1) {
            return;
        }
        string[] _arTxt = title_message.Split('_');
    }

    /// <summary>
    /// Does the same restoration as onClose and reports an error event, since reaching this button
    /// means the ad's own callbacks did not clear the pause.
    /// </summary>
    public void Btn_InterstitialEventFailClick() {
        Debug.Log("Btn_InterstitialEventFailClick");
        Time.timeScale = 1;
        SingletonManager.Instance.SoundTrigger.SetMusicOn();
        InterstitialFailHidePanel();
        GA_Error.NewEvent(GAErrorSeverity.Error, "Error in interstitial dismiss event. ", null);
    }

    public void InterstitialFailShowRecoverPanel() {
        // A fresh dialog instance comes from UILoader each time, and the listener is attached to
        // its child button found by name. If the push returns null, only an error with the scene
        // name is sent, and time stays at 0 until onClose or onFail.
        CanvasInterstitialFail = UILoader.Instance.PushDialog(UIPrefabs.panelInterstitialFail);
        if (CanvasInterstitialFail != null) {                             

            CanvasInterstitialFail.transform.Find("BtnContinueAfterInterstitialFail").GetComponent<Button>().onClick.AddListener(
                                                                Btn_InterstitialEventFailClick);                            

            CanvasInterstitialFail.SetActive(true);
            
        }
        else {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "CanvasInterstitialFail is null. Scene : " + SceneManager.GetActiveScene().name);
        }
    }  

    public void InterstitialFailHidePanel() {
        if (CanvasInterstitialFail != null) {
            // The field is nulled after cleanup so later onClose, onFail or button calls skip the
            // destroyed dialog.
            CanvasInterstitialFail.GetComponent<Dialog>().HideAndCleanUp();
            CanvasInterstitialFail = null;
        }
    }

    void OnEnable() {
        // Registration goes through DelayExecute with a zero delay rather than running inline.
        // Each enable fetches the adapter again and adds this callback, paired with the removal in
        // OnDisable.
        DelayExecute.ExecuteAfter(() => {
                interstitialAd = getInterstitialAdapter();
                Debug.Log("ADMOB Inter Register #1");
                interstitialAd.AddCallback(this);
        }, 0);
    }

    void OnDisable() {
        Debug.Log("ADMOB Inter Unregister #1");
        // Null until the delayed registration in OnEnable has run.
        if (interstitialAd != null) {
            interstitialAd.RemoveCallback(this);
        }
    }



}
