/*
 * Decides which revival offer the player sees (free, paid in gems, or a rewarded video) and runs
 * the popup, purchase, cancel and ad-callback flows for it. GetRevivalOfferObject builds a
 * RevivalObject from persisted tutorial and cancel counters, the current score's weight band and
 * whether an ad is loaded. SetupRevivalPopup stores that object in CurrentRevivalObject and wires
 * the single use button to the matching handler. Each successful path ends in DoReviveOperation,
 * which hides the popup and clears CurrentRevivalObject, so anything that reads it must do so
 * first. While enabled the class is registered with the rewarded adapter, and
 * rewardedVideoComplete carries a pending watch across the asynchronous load, open, reward and
 * close callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Boomlagoon.JSON;
using EasyMobile;
using GoogleMobileAds.Api;
using com.ralnelia.rewardedads;

public class RevivalManager : Dialog, AdsRequestHelper.AdsCallback
{
	/// <summary>
	/// Gem price for tutorial paid offers and for the first revival of a game; revival-only, with
	/// no bundled booster.
	/// </summary>
	int FirstTimeRevivalPurchasePrice = 50;
	/// <summary>
	/// Gem price once a revival has already been used in this game; that offer always bundles a
	/// booster.
	/// </summary>
	int SecondTimeInGameIAPPurchasePrice = 100;
	public GameObject pnlRevivalItemsExplanation_OnlyRevive;
	public GameObject pnlRevivalItemsExplanation_ReviveBundle;
	public GameObject BtnRevivalItemUse;
	public GameObject txtUseFree;
	public GameObject PnlRevivalButtonWatchAd;
	public GameObject PnlRevivalButtonBuyRevival;
	public GameObject TxtRevivalButtonPrice;

	public RevivalObject CurrentRevivalObject;
	public GameObject txtMessageForRewarded;
	public GameObject btnCloseButton;
	public GameObject txtScore;
	public GameObject go_imgBoosterIcon;
	public AdsRequestHelper.AdsAdapter rewardAd;
    /// <summary>
    /// Three states: null means no watch is pending, false means the player asked for an ad that is
    /// loading or about to show, and true means the reward was granted.
    /// </summary>
    private bool? rewardedVideoComplete;

	/// <summary>
	/// Keys are score thresholds in ascending order; a band applies from its key up to the next
	/// key. For example, a score of 12000 matches keys up to 10000 and stops at 20000, giving
	/// (5,3).
	/// </summary>
	SortedList<int, RevivalProb> revivalProbabilityMap = new SortedList<int, RevivalProb> {
		{0, new RevivalProb(5,0) },
		{500, new RevivalProb(5,0) },
		{3000, new RevivalProb(5,0) },
		{5000, new RevivalProb(5,1) },
		{10000, new RevivalProb(5,3) },
		{20000, new RevivalProb(5,5) },
		{30000, new RevivalProb(5,8) },
		{50000, new RevivalProb(5,10) },
		{100000, new RevivalProb(5,15) },
		{150000, new RevivalProb(5,20) },
		{200000, new RevivalProb(5,25) },
		{300000, new RevivalProb(5,30) },
		{500000, new RevivalProb(5,30) },
		{1000000, new RevivalProb(5,40) },
		{1500000, new RevivalProb(5,45) },
		{2000000, new RevivalProb(5,95) },
		{2147483000, new RevivalProb(5,95) }
	};

    public RevivalObject GetRevivalOfferObject(){
		RevivalObject ro = new RevivalObject ();
        bool rewardedIsReady = rewardAd.isLoaded();
		Debug.Log ("tutorialRevivalCount: " + GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount + " rewardedReady: "+ rewardedIsReady);
		// The first three offers follow a fixed tutorial sequence by count: 0 is free, 1 is gems
		// at 50, and 2 is a rewarded ad, or gems at 50 if no ad is loaded.
		if (GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount < 3) {
			switch (GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount) {
			case 0:
				ro.RevivalOfferPriceType = RevivalPriceType.Free;
				break;
			case 1:
				ro.RevivalOfferPriceType = RevivalPriceType.IAP;
				ro.RevivalIAPPrice = FirstTimeRevivalPurchasePrice;
				break;
			case 2:
                if (rewardedIsReady) {
					ro.RevivalOfferPriceType = RevivalPriceType.RewardedAd;
				}
				else {
					ro.RevivalOfferPriceType = RevivalPriceType.IAP;
					ro.RevivalIAPPrice = FirstTimeRevivalPurchasePrice;
				}
				break;
			}
			// Tutorial offers copy the offer into the assumed fields, so they record exactly what
			// was shown.
			ro.AssumedPriceType = ro.RevivalOfferPriceType;
			ro.AssumedIAPPrice = ro.RevivalIAPPrice;
		}
		else {
            // Two IAP cancels in a row (see CancelRevivalPopup) switch to a rewarded ad, but only
            // when one is ready; otherwise the weighted draw below still runs.
            if (GameData.SingleInstance.CurrentUserPref.cancelledGemRevivalCount >= 2 && rewardedIsReady) {
                ro.RevivalOfferPriceType = RevivalPriceType.RewardedAd;
				ro.AssumedPriceType = RevivalPriceType.RewardedAd;
			}
			else {
				int rewardedPossibility = 0;
				int iapPossibility = 0;
				// Keeps the weights of the last threshold not above the score and stops at the
				// first larger key.
				foreach (KeyValuePair<int,RevivalProb> kvp in revivalProbabilityMap) {
					if (kvp.Key <= GameData.SingleInstance.CurrentScore) {
						rewardedPossibility = kvp.Value.RewardedWeight;
						iapPossibility = kvp.Value.IapWeight;
					}
					else {
						break;
					}
				}
				// Random.Range with int arguments excludes the maximum, so this draws 1..total.
				// For score 10000, weights (3,2) give 1..5: 1–3 pick the rewarded ad, 4–5 pick
				// gems.
				int offerIndex = UnityEngine.Random.Range(1,rewardedPossibility+iapPossibility+1);
				Debug.Log(offerIndex);
				// A rewarded draw falls back to gems when no ad is loaded.
				if (offerIndex <= rewardedPossibility && rewardedIsReady) {
					ro.RevivalOfferPriceType = RevivalPriceType.RewardedAd;
					ro.AssumedPriceType = ro.RevivalOfferPriceType;
				}
				else {
					ro.RevivalOfferPriceType = RevivalPriceType.IAP;
					// A second or later revival in the same game costs more and bundles the first
					// unlocked booster, checked in this order: CleanBoard, then CleanColor, else
					// BlowingBrick.
					if (GameData.SingleInstance.RevivalsUsedInThisGame > 0) {
						ro.RevivalIAPPrice = SecondTimeInGameIAPPurchasePrice;
						var cleanBoardBooster = GameData.SingleInstance.CurrentGameBoosters.BoosterList.Find(booster => booster.BoosterName == BoosterName.CleanBoard);

						if (cleanBoardBooster.Unlocked) {
							ro.OfferBundledBooster = BoosterName.CleanBoard;
						}
						else {
							var cleanColorBooster = GameData.SingleInstance.CurrentGameBoosters.BoosterList.Find(booster => booster.BoosterName == BoosterName.CleanColor);
							if (cleanColorBooster.Unlocked) {
                                ro.OfferBundledBooster = BoosterName.CleanColor;
							}
							else {
                                ro.OfferBundledBooster = BoosterName.BlowingBrick;
							}
						}
					}
					else {
						ro.RevivalIAPPrice = FirstTimeRevivalPurchasePrice;
						ro.OfferBundledBooster = null;
					}

					// AssumedPriceType records what the draw wanted, even when the offer fell back
					// to gems because no ad was ready. In that case AssumedIAPPrice is left unset.
					if (offerIndex <= rewardedPossibility) {
						ro.AssumedPriceType = RevivalPriceType.RewardedAd;
					}
					else {
						if (GameData.SingleInstance.CurrentUserPref.cancelledGemRevivalCount >= 2) {
							ro.AssumedPriceType = RevivalPriceType.RewardedAd;
						}
						else {
							ro.AssumedPriceType = ro.RevivalOfferPriceType;
							ro.AssumedIAPPrice = ro.RevivalIAPPrice;
						}
					}
				}
			}
		}

		return ro;
	}

	public void SetupRevivalPopup() {
		Debug.Log ("Setup Revival Popup");

		CurrentRevivalObject = GetRevivalOfferObject ();

		Debug.Log("RevivalObject Received: PriceType:"+CurrentRevivalObject.RevivalOfferPriceType+
			" IAPPrice"+CurrentRevivalObject.RevivalIAPPrice+
			" BundledBooster:"+CurrentRevivalObject.OfferBundledBooster);

		// Both panels are hidden first, so exactly one is shown afterwards, depending on whether a
		// booster is bundled.
		pnlRevivalItemsExplanation_OnlyRevive.SetActive (false);
		pnlRevivalItemsExplanation_ReviveBundle.SetActive (false);
		if (CurrentRevivalObject.OfferBundledBooster == null) {
			pnlRevivalItemsExplanation_OnlyRevive.SetActive (true);
		} 
		else {
			pnlRevivalItemsExplanation_ReviveBundle.SetActive (true);
			go_imgBoosterIcon.GetComponent<Image> ().sprite = SingletonManager.Instance.SkinManager.GetCurrentSkin ().GetBoosterIcon ((BoosterName)CurrentRevivalObject.OfferBundledBooster, SkinBoosterIconType.NORMAL);
		}

		txtScore.GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey("txt_Score") +
		    GameData.SingleInstance.CurrentScore.ToString ();

		btnCloseButton.SetActive (true);
		txtUseFree.SetActive (false);
		PnlRevivalButtonWatchAd.SetActive (false);
		PnlRevivalButtonBuyRevival.SetActive (false);

		// Clears handlers from earlier showings; without this, each reopen would stack another
		// purchase or ad handler on the same button.
		BtnRevivalItemUse.GetComponent<Button>().onClick.RemoveAllListeners();

		switch (CurrentRevivalObject.RevivalOfferPriceType) {
		case RevivalPriceType.Free:
			txtUseFree.SetActive (true);
			// A free offer hides the close button, so the player can only accept it.
			btnCloseButton.SetActive (false);
			BtnRevivalItemUse.GetComponent<Button>().onClick.AddListener(() => 
				{
					BtnFreeUse_Clicked();
				});
			break;
		case RevivalPriceType.RewardedAd:
			PnlRevivalButtonWatchAd.SetActive (true);

			BtnRevivalItemUse.GetComponent<Button>().onClick.AddListener(() => 
				{
					BtnWatchAdToRevive_Clicked();
				});
			break;
		case RevivalPriceType.IAP:
			PnlRevivalButtonBuyRevival.SetActive (true);
			TxtRevivalButtonPrice.GetComponent<Text>().text = CurrentRevivalObject.RevivalIAPPrice.ToString();

			BtnRevivalItemUse.GetComponent<Button>().onClick.AddListener(() => 
				{
					BtnBuyRevivalWithGems_Clicked();
				});
			break;
		}

		// Added after the offer handler, so the click sound plays after the handler has run.
		BtnRevivalItemUse.GetComponent<Button>().onClick.AddListener(() => 
			{
				SingletonManager.Instance.SoundTrigger.PlayButtonClick();
			});
		   
		  	
		HideMessage ();

		// Gesture input is turned off while the popup is open and turned back on once the dialog
		// finishes hiding, if Main still exists then.
		if (SingletonManager.Instance.Main != null) {
            SingletonManager.Instance.Main.FingerGesturesScript.SetActive(false);
        }

        AddOnHideCompleteAction(()=>{
            Debug.Log("Dialog Revival SetOnHideCompleteAction can run ?" +( SingletonManager.Instance.Main !=null));
            if(SingletonManager.Instance.Main !=null){
                SingletonManager.Instance.Main.FingerGesturesScript.SetActive(true);   
            }
        });

	}

	public void BtnFreeUse_Clicked() {
		DoReviveOperation();

		// Only the first, free tutorial step is counted here; paid and ad steps advance the count
		// in their own handlers.
		if (GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount == 0) {
			GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount++;
			IOManager.SingleInstance.SaveUserPref (GameData.SingleInstance.CurrentUserPref);
		}
	}

	public void BtnWatchAdToRevive_Clicked() {
		Debug.Log("ADMOB BtnWatchAdToRevive_Clicked, rewardedVideoComplete: " + rewardedVideoComplete.ToString());
		showRewarded();
	}

	public void BtnBuyRevivalWithGems_Clicked() {
		// With too few gems nothing is spent or counted; the buy-gems modal opens and the revival
		// popup stays.
		if (GameData.SingleInstance.CurrentUserPref.Gems < CurrentRevivalObject.RevivalIAPPrice ) {
			SingletonManager.Instance.CanvasManager.ShowBuyGemModal ("Revival Popup");
		}
		else {
			if (GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount < 3) {
				GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount++;
				IOManager.SingleInstance.SaveUserPref (GameData.SingleInstance.CurrentUserPref);
			}
			if (CurrentRevivalObject.OfferBundledBooster != null) {
				BoosterManager.SingleInstance.BuyBooster ((BoosterName)CurrentRevivalObject.OfferBundledBooster,1,0);
				GUIManager.SingleInstance.WriteBoostersGemsToGUI ();
			}
			FinancialHelper.SingleInstance.UsePlayerGems (CurrentRevivalObject.RevivalIAPPrice, GemSinkSources.Revival);
			GUIManager.SingleInstance.WriteBoostersGemsToGUI ();
			// Kept in a local because DoReviveOperation ends in HideRevivalPopup, which sets
			// CurrentRevivalObject to null before the gem log line runs.
			var revivalObject = CurrentRevivalObject;
			DoReviveOperation ();
			TGAdjust.inst.LogGemsSub (GemSinkSources.Revival, revivalObject.RevivalIAPPrice);
		}

	}

	public void CancelRevivalPopup() {
		// Only counts 1 and 2 advance on cancel; count 0 is the free offer, whose close button is
		// hidden.
		if (
			GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount < 3 &&
            GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount != 0
		   ) {
			GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount++;
			IOManager.SingleInstance.SaveUserPref (GameData.SingleInstance.CurrentUserPref);
		}
        // Consecutive gem-offer cancels add up, and cancelling any other offer type resets the
        // count. Two in a row steer GetRevivalOfferObject toward a rewarded ad.
        if (CurrentRevivalObject.RevivalOfferPriceType == RevivalPriceType.IAP) {
			GameData.SingleInstance.CurrentUserPref.cancelledGemRevivalCount++;
		}
		else {
			GameData.SingleInstance.CurrentUserPref.cancelledGemRevivalCount = 0;
		}
		IOManager.SingleInstance.SaveUserPref (GameData.SingleInstance.CurrentUserPref);
		GUIManager.SingleInstance.CancelRevivalOption ();
		// Restores a paused or slowed clock to normal speed while leaving any speed above 1
		// untouched.
		if (Time.timeScale <= 1)
			Time.timeScale = 1;
		TGAdjust.inst.LogRevival(false, CurrentRevivalObject);
		CurrentRevivalObject = null;
		// A watch still waiting for its ad ends with the popup, so a later load plays nothing.
		rewardedVideoComplete = null;
	}

	public void HideRevivalPopup() {
		CurrentRevivalObject = null;
		if (Time.timeScale <= 1)
			Time.timeScale = 1;
		GUIManager.SingleInstance.HideRevivalPopupAndContinueGameFlow ();
	}

	public void DoReviveOperation() {
		// Raising this makes any later offer in the same game use the higher price with a bundled
		// booster.
		GameData.SingleInstance.RevivalsUsedInThisGame++;
		// Any accepted revival clears the cancel streak; the preferences are saved only when the
		// value actually changes.
		if (GameData.SingleInstance.CurrentUserPref.cancelledGemRevivalCount > 0) {
			GameData.SingleInstance.CurrentUserPref.cancelledGemRevivalCount = 0;
			IOManager.SingleInstance.SaveUserPref (GameData.SingleInstance.CurrentUserPref);
		}
		GameLogic.SingleInstance.isRevival = true;
		GameLogic.SingleInstance.levelOver = null;
		SingletonManager.Instance.CanvasManager.ShowRevivalMessage ();
		// Logged before HideRevivalPopup clears CurrentRevivalObject.
		TGAdjust.inst.LogRevival(true, CurrentRevivalObject);
		HideRevivalPopup ();
	}

	public void ShowMessage(string messageId) {
		txtMessageForRewarded.SetActive (true);
		txtMessageForRewarded.GetComponent<Text> ().text = LocalizationService.Instance.GetTextByKey (messageId);
	}

	public void HideMessage() {
		txtMessageForRewarded.SetActive (false);
	}
		
	public void btn_ShowRewarded_Clicked() {
	}
	private void showRewarded() {

        // When no ad is loaded, the player is told none is available if the ads event executor is
        // inactive or there is no network. Otherwise the state goes to false so that onLoad shows
        // the ad once it arrives.
        if (!rewardAd.isLoaded()) {
            if (!GoogleMobileAds.Common.MobileAdsEventExecutor.IsActive() || Application.internetReachability == NetworkReachability.NotReachable)
            {
                rewardedVideoComplete = null;
                ShowMessage("txt_Financial_NoAdsAvailable");
                TGAdjust.inst.PressButton(TGAdjust.ButtonName.REVIVE_WATCH, TGAdjust.ButtonResult.UNAVAILABLE);
            }
            else
            {
                ShowMessage("txt_Financial_Loading");
                Debug.Log("ADMOB LoadRewardedVideo");
                rewardedVideoComplete = false;
                TGAdjust.inst.PressButton(TGAdjust.ButtonName.REVIVE_WATCH, TGAdjust.ButtonResult.PENDING);
            }
		}
		else {
			rewardedVideoComplete = false;
            rewardAd.Show(this);   
            TGAdjust.inst.PressButton(TGAdjust.ButtonName.REVIVE_WATCH, TGAdjust.ButtonResult.SUCCESS);
		}
	}

	private void OnVideoLoadedTest(object sender, System.EventArgs e)
	{
		Debug.Log("ADMOB OnVideoLoaded 2nd event");
	}

    public void onLoad(AdsRequestHelper.AdsDriver sender, string networkName)
    {
        // The adapter can report a load while it is busy or not yet loaded; those reports are
        // ignored.
        if (rewardAd.isBusy() || !rewardAd.isLoaded())
            return;
        Debug.Log("ADMOB OnVideoLoaded");
        // Shows the ad only if the player is still waiting for it. Cancelling the popup or a
        // failed load sets the state back to null.
        if (rewardedVideoComplete == false)
        {
            Debug.Log("OnVideoReady turn music off and show rewarded video");
            SingletonManager.Instance.SoundTrigger.TurnMusicOff();
            rewardAd.Show(this);
            HideMessage();
        }
    }

    public void onFail(AdsRequestHelper.AdsDriver sender, string msg)
    {
        Debug.Log("ADMOB OnVideoFailed: " + msg);
        // A load the player is waiting for has failed: the wait ends with the no-ads message.
        if (rewardedVideoComplete == false)
        {
            ShowMessage("txt_Financial_NoAdsAvailable");
            rewardedVideoComplete = null;
        }
    }

    public void onClose(AdsRequestHelper.AdsDriver sender, string networkName)
    {
        Debug.Log("ADMOB OnAdClosed");
        SingletonManager.Instance.SoundTrigger.SetMusicOn();
        Debug.Log("OnAdClosed timescale = 1");
        Time.timeScale = 1;
        rewardedVideoComplete = null;
        TGAdjust.inst.LogVideoAds(TGAdjust.VideoAdsPlacement.VIDEO_IN_GAME_2, TGAdjust.VideoAdsAction.CLOSE, networkName);
    }

    public void onOpen(AdsRequestHelper.AdsDriver sender, string networkName)
    {
        Debug.Log("ADMOB OnAdOpening, adapter: " + networkName);
        // Pauses the game during the ad. The delayed check ignores time scale, so it still fires
        // after 10 real seconds even though the clock is at 0.
        Time.timeScale = 0;
        LeanTween.delayedCall(10,checkRewardAdStatusAsync).setIgnoreTimeScale(true);
        // Cleared on open, so a further load callback during or after this ad does not show it
        // again.
        rewardedVideoComplete = null;
        TGAdjust.inst.LogVideoAds(TGAdjust.VideoAdsPlacement.VIDEO_IN_GAME_2, TGAdjust.VideoAdsAction.IMPRESSION, networkName);
    }

    public void onReward(AdsRequestHelper.AdsDriver sender, string networkName)
    {
        Debug.Log("ADMOB OnAdRewarded");
        HideMessage();
        rewardedVideoComplete = true;
        DoReviveOperation();
        // Advances the tutorial count on every rewarded revival while the count is at most 3.
        if (GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount <= 3)
        {
            GameData.SingleInstance.CurrentUserPref.tutorialRevivalCount++;
            IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        }
        TGAdjust.inst.LogVideoAds(TGAdjust.VideoAdsPlacement.VIDEO_IN_GAME_2, TGAdjust.VideoAdsAction.REWARDED, networkName);
    }

    public void onClick(AdsRequestHelper.AdsDriver sender, string networkName)
    {
        TGAdjust.inst.LogVideoAds(TGAdjust.VideoAdsPlacement.VIDEO_IN_GAME_2, TGAdjust.VideoAdsAction.CLICK, networkName);
    }
	public void onRequest(AdsRequestHelper.AdsDriver sender, string networkName){}

    void OnEnable()
    {
        // Registration in OnEnable is paired with removal in OnDisable, so ad callbacks reach this
        // object only while it is enabled.
        rewardAd = AdsRequestHelper.getRewardedAdapter();
        Debug.Log("ADMOB Video Register #2");
        rewardAd.AddCallback(this);
    }

    // Unsubscribe from events
    void OnDisable()
    {
        Debug.Log("ADMOB Video Unregister #2");
        rewardAd.RemoveCallback(this);
    }

    /// <summary>
    /// Runs 10 seconds after an ad opens. If the ad is no longer playing, the watch is treated as
    /// failed: the no-ads message is shown, and music, time scale and the pending state are
    /// restored.
    /// </summary>
    public void checkRewardAdStatusAsync()
    {
        
        if (rewardAd.isPlaying())
        {
            SingletonManager.Instance.SoundTrigger.TurnMusicOff();
            HideMessage();
        }
        else
        {
            ShowMessage("txt_Financial_NoAdsAvailable");
            SingletonManager.Instance.SoundTrigger.SetMusicOn();
            Time.timeScale = 1;
            rewardedVideoComplete = null;
        }
    }
}



/// <summary>
/// Offer weights for one score band. The rewarded weight is out of the general (total) weight, and
/// the gem weight is the rest. For example, (5,1) gives rewarded 1 and gems 4.
/// </summary>
public class RevivalProb
{
    [SerializeField] private int generalWeight;
    [SerializeField] private int rewardedWeight;
    [SerializeField] private int iapWeight;

    /// <summary>
    /// iapWeight is derived once here as general minus rewarded; the getters below only read the
    /// stored values.
    /// </summary>
    public RevivalProb(int general, int rewarded)
    {
        generalWeight = general;
        rewardedWeight = rewarded;
        iapWeight = general - rewarded;
    }

    public int RewardedWeight
    {
        get { return rewardedWeight; }
    }

    public int IapWeight
    {
        get { return iapWeight; }
    }

}
