/*
 * Drives a rewarded-video panel: once a second it compares the time since the last reward against
 * a 600-second cooldown and switches between a countdown view and an "ad available" view with a
 * looping highlight. A button tap either shakes the TV icon during the cooldown or starts the ad
 * flow through the rewarded adapter registered in OnEnable. The nullable rewardedVideoComplete
 * field carries the flow's state across the ad callbacks: null means idle, false means a load or
 * playback is pending, and true means the reward was granted. A reward spawns flying diamond
 * copies, records the time, saves the preference and credits the gems.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class WatchAdPanel : MonoBehaviour, AdsRequestHelper.AdsCallback {

	public GameObject pnlImgTvHolder;
	public GameObject messageBoxPanel;
	public GameObject messageBoxText;
	public GameObject pnlAdAvailable;
	public GameObject pnlAdNotAvailable;
	public GameObject txtRemainingTime;
	public GameObject imgDiamondObj;
	public GameObject imgHighlightObj;
	public Canvas canvasTopMenu;
	public GameObject imgNotificationIconForAds;

	public string MyLocation = "Home";

	Text remainingTime = null;
	public Every every1Sec = null;
	/// <summary>
	/// Cooldown length. IsCountDownActive and PrintWatchAdTime both count it from
	/// WatchRewardedLastTime.
	/// </summary>
	int timeSpanBetweenRewardedInSeconds = 600;
	/// <summary>
	/// Set only by the activate and deactivate methods, so updatePanel, which runs every second,
	/// does not restart the highlight tween on each pass.
	/// </summary>
	bool highlightTweenActive = false;

	//hold only waiting status. When finish waiting (true or false), make it null
	Boolean? rewardedVideoComplete = null;
	int counter = 0;
	/// <summary>
	/// Set by OfferRewardedAd and cleared by hideMessage. WaitAndChangeText writes the box only
	/// while it is true, so queued offer texts stop once any other message or a hide takes over.
	/// </summary>
	bool rewardedOfferTextOwnership = false;
	/// <summary>
	/// Null until the deferred registration in OnEnable runs.
	/// </summary>
	AdsRequestHelper.AdsAdapter rewardAd;

	/// <summary>
	/// The panel's resting position, captured in Start, where every slide-in animation in
	/// setMessage ends.
	/// </summary>
	Vector3 messageBoxPanelLocation;

	// Use this for initialization
	void Start () {
		
		//for update watchAd panel
		every1Sec = new Every(1.0f);
		every1Sec.IsTriggered = true;
		remainingTime = this.txtRemainingTime.GetComponent<Text>();
		
		messageBoxPanelLocation = messageBoxPanel.GetComponent<RectTransform>().localPosition;
		messageBoxPanel.SetActive(false);
		rewardedVideoComplete = null;
		if (MyLocation == "InGameTopMenu" && !MobileAdsEventExecutor.IsActive()) {
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Also waits for CurrentUserPref, because the countdown math reads WatchRewardedLastTime
		// from it.
		if (every1Sec.IsTriggered && GameData.SingleInstance.CurrentUserPref != null) {
			updatePanel();
		}
	}

	void updatePanel () {
		if (IsCountDownActive()) {
			pnlAdNotAvailable.SetActive(true);
			pnlAdAvailable.SetActive(false);
			imgNotificationIconForAds.SetActive(false);
			PrintWatchAdTime();
			if (highlightTweenActive == true) {
				deactivateHighlightTween();
			}
		} else {
			
			pnlAdAvailable.SetActive(true);
			pnlAdNotAvailable.SetActive(false);
			imgNotificationIconForAds.SetActive(true);
			if (highlightTweenActive == false) {
				activateHighlightTween();
			}
		}
	}

	public void PrintWatchAdTime () {
		if(MyLocation == "InGameTopMenu") {
			remainingTime.text = UtilitySlidey.ConvertTimeSpanToMinuteSecondsWithoutText(GameData.SingleInstance.CurrentUserPref.WatchRewardedLastTime.AddSeconds(timeSpanBetweenRewardedInSeconds).Subtract(DateTime.Now));
		} else {
			remainingTime.text = UtilitySlidey.ConvertTimeSpanToMinuteSeconds(GameData.SingleInstance.CurrentUserPref.WatchRewardedLastTime.AddSeconds(timeSpanBetweenRewardedInSeconds).Subtract(DateTime.Now));
		}
	}

	/// <summary>
	/// Returns true while elapsed time is at most 600 seconds. Example: a reward 240 s ago gives
	/// 240 ≤ 600, so the panel shows a countdown of 6:00. At exactly 600 s it is still active, and
	/// at 601 s it is not. A last time in the future gives a negative span, which also counts as
	/// active.
	/// </summary>
	public bool IsCountDownActive () {
		bool answer = false;

		TimeSpan timePassedFromLastRewarded = DateTime.Now.Subtract(GameData.SingleInstance.CurrentUserPref.WatchRewardedLastTime);
		if (timePassedFromLastRewarded <= TimeSpan.FromSeconds(timeSpanBetweenRewardedInSeconds))
		{
			answer = true;
		}
		return answer;
	}

	#region animation
	/// <summary>
	/// Hides any current message first, which also ends an offer's text ownership. The box then
	/// slides in from 30 units right of its resting x to that x over 2 s. A plain message hides
	/// itself 3 s after the slide ends, so about 5 s in all. A loading message stays up and blinks
	/// between white and amber until the next setMessage or hideMessage.
	/// </summary>
	void setMessage (string message, bool loading) {
		hideMessage();
		if (messageBoxPanel == null) {
			return ;
		}
		messageBoxPanel.SetActive(true);
		// Stops the blink started by an earlier loading message, and the next line resets the
		// colour it may have left mid-cycle.
		iTween.StopByName(messageBoxPanel, "tween_adWatchPanelLoading");
		messageBoxPanel.GetComponent<Image>().color = Color.white;
		messageBoxText.GetComponent<Text>().text = message;
	
		RectTransform rt = messageBoxPanel.GetComponent<RectTransform>();
		Vector3 start = messageBoxPanelLocation;
		float offset = 30;
		iTween.ValueTo(messageBoxPanel, iTween.Hash("from", start.x + offset, "to", start.x, "time", 2.0f, "easeType", iTween.EaseType.easeOutBack, "onupdate", (Action<object>)((newVal) =>
				{
					Vector3 loc = new Vector3((float)newVal, start.y, start.z);
					rt.localPosition = loc;
				}), "oncomplete", (Action<object>)((newVal) =>
						{
							// If it is waiting until finish loading, no need to hide message
							if (!loading) {
								StartCoroutine(waitAndHideMessage());
							}
						})));

		if (loading) {
			Color endBlinkColor = new Color(1.0f, 0.8156863f, 0.20784314f);
			iTween.ValueTo(messageBoxPanel, iTween.Hash("name", "tween_adWatchPanelLoading", "from", Color.white, "to", endBlinkColor, "time", 0.8f, "easeType", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)((newVal) =>
			{
				messageBoxPanel.GetComponent<Image>().color = (Color)newVal;
			})));
		}
	}
	IEnumerator waitAndHideMessage() {
		yield return new WaitForSeconds(3.0f);
		hideMessage();
	}
	void hideMessage () {
		rewardedOfferTextOwnership = false;
		if (messageBoxPanel != null) {
			messageBoxPanel.SetActive(false);
		}
	}
	#endregion //UI

	/// <summary>
	/// During the cooldown the tap only shakes the icon and logs a busy result, so the ad flow is
	/// never entered early.
	/// </summary>
	public void btn_ShowRewarded_Clicked () {
		Debug.Log("ADMOB btn_ShowRewarded_Clicked, rewardedVideoComplete: " + rewardedVideoComplete);

		if(IsCountDownActive()) {
			iTween.ShakeRotation(pnlImgTvHolder, iTween.Hash("z",15f, "time", 1f, "easetype",iTween.EaseType.easeInOutCubic));
			TGAdjust.inst.PressButton(MyLocation == "InGameTopMenu" ? TGAdjust.ButtonName.Game_Top_Menu : TGAdjust.ButtonName.Home, TGAdjust.ButtonResult.BUSY);
		} else {
			showRewarded();
		}
	}

	/// <summary>
	/// If an ad is loaded it is shown at once. Otherwise the result depends on connectivity: with
	/// no ads executor or no network the player sees the no-ads message and the state returns to
	/// idle. With both present, the state becomes waiting (false) and a blinking loading message
	/// appears. onLoad then plays the ad when it arrives.
	/// </summary>
	void showRewarded () {
		if (!rewardAd.isLoaded ()) {
			if (!MobileAdsEventExecutor.IsActive() || Application.internetReachability == NetworkReachability.NotReachable) {
				hideMessage ();
				setMessage (LocalizationService.Instance.GetTextByKey ("txt_Financial_NoAdsAvailable"), false); // Ad Not available please wait
				rewardedVideoComplete = null;
				TGAdjust.inst.PressButton (MyLocation == "InGameTopMenu" ? TGAdjust.ButtonName.Game_Top_Menu : TGAdjust.ButtonName.Home, TGAdjust.ButtonResult.UNAVAILABLE);
			} else {
				setMessage (LocalizationService.Instance.GetTextByKey ("txt_Financial_Loading"), true); // Loading
				Debug.Log ("ADMOB LoadRewardedVideo");
				rewardedVideoComplete = false;
				TGAdjust.inst.PressButton (MyLocation == "InGameTopMenu" ? TGAdjust.ButtonName.Game_Top_Menu : TGAdjust.ButtonName.Home, TGAdjust.ButtonResult.PENDING);
			}
		} else {
			rewardedVideoComplete = false;
			rewardAd.Show (this);
			TGAdjust.inst.PressButton (MyLocation == "InGameTopMenu" ? TGAdjust.ButtonName.Game_Top_Menu : TGAdjust.ButtonName.Home, TGAdjust.ButtonResult.SUCCESS);
		}
	}

	// Load back turkish song when when ad end
	public void onClose (AdsRequestHelper.AdsDriver sender, String networkName)
	{
		Debug.Log("ADMOB OnAdClosed");
		SingletonManager.Instance.SoundTrigger.SetMusicOn();

		Debug.Log("OnAdClosed timescale = 1");
		Time.timeScale = 1;
		rewardedVideoComplete = null;
		TGAdjust.inst.LogVideoAds(MyLocation == "InGameTopMenu" ? TGAdjust.VideoAdsPlacement.ADP_IN_GAME : TGAdjust.VideoAdsPlacement.ADP_HOME, TGAdjust.VideoAdsAction.CLOSE, networkName);
	}

	//When show up ad, set TimeScale = 0 for both admobVideo and UnityAds
	public void onOpen (AdsRequestHelper.AdsDriver sender, String networkName)
	{
		Debug.Log("ADMOB OnAdOpening");
		// The game is paused while the ad is on screen. onClose or the watchdog restores timeScale
		// to 1.
		Time.timeScale = 0;
		SingletonManager.Instance.SoundTrigger.TurnMusicOff();
		rewardedVideoComplete = false;
		// Starts a 10 s watchdog on unscaled time; the timeScale of 0 set above would otherwise
		// stall it. checkRewardAdStatusAsync keeps re-arming it while the ad still plays.
		LeanTween.delayedCall (10f, checkRewardAdStatusAsync).setIgnoreTimeScale (true);
		TGAdjust.inst.LogVideoAds(MyLocation == "InGameTopMenu" ? TGAdjust.VideoAdsPlacement.ADP_IN_GAME : TGAdjust.VideoAdsPlacement.ADP_HOME, TGAdjust.VideoAdsAction.IMPRESSION, networkName);
	}

	//Come to here after seeing admob video to the end
	public void onReward (AdsRequestHelper.AdsDriver sender, String networkName)
	{
		Debug.Log("ADMOB OnAdRewarded");
		hideMessage();
		rewardedVideoComplete = true;
		//give random package of 6-12 gems
		CongratulateAndGiveGems(UnityEngine.Random.Range(6, 13));
		TGAdjust.inst.LogVideoAds(MyLocation == "InGameTopMenu" ? TGAdjust.VideoAdsPlacement.ADP_IN_GAME : TGAdjust.VideoAdsPlacement.ADP_HOME, TGAdjust.VideoAdsAction.REWARDED, networkName);
	}

	public void onClick (AdsRequestHelper.AdsDriver sender, String networkName)
	{
		TGAdjust.inst.LogVideoAds(MyLocation == "InGameTopMenu" ? TGAdjust.VideoAdsPlacement.ADP_IN_GAME : TGAdjust.VideoAdsPlacement.ADP_HOME, TGAdjust.VideoAdsAction.CLICK, networkName);
	}

	/// <summary>
	/// Shows the success text with its "10" replaced by the actual count. For each gem it spawns a
	/// half-scale diamond copy at a random spot, flies it to imgBigDiamond while shrinking it to
	/// 0.3 over 1 s after a random delay of up to 0.3 s, and destroys it at the end. It then stamps
	/// the reward time, which restarts the cooldown, saves the preference and credits the gems.
	/// </summary>
	void CongratulateAndGiveGems (int howManyGems) {
		Debug.Log("CongratulateAndGiveGems");
		hideMessage();
		setMessage(LocalizationService.Instance.GetTextByKey ("txt_Financial_AdSuccess").Replace ("10", howManyGems.ToString ()), false);

		SingletonManager.Instance.SoundTrigger.PlayGemsEarned();
		Vector3 toPos = GameObject.Find("imgBigDiamond").transform.position;
		for (int i = 0; i < howManyGems; i++) {
			GameObject copyDiamond = Instantiate(imgDiamondObj);
			copyDiamond.transform.SetParent(transform);
			copyDiamond.SetActive(true);
			float delayTime = UnityEngine.Random.Range(0.0f, 0.3f);
			Vector3 pos = new Vector3(UnityEngine.Random.Range(250f, 300f), UnityEngine.Random.Range(100f, 0f), -1f);
			if (MyLocation == "InGameTopMenu") {
				pos = new Vector3(UnityEngine.Random.Range(-80f, 80f), UnityEngine.Random.Range(-10f, -60f), -1f);
				//bring canvasTopMenu to front until the gems are gone
				canvasTopMenu.sortingOrder = 1;
				StartCoroutine(WaitAndDeSortCanvas(5f));
			}
			copyDiamond.GetComponent<RectTransform>().localPosition = pos;
			copyDiamond.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1f);
			iTween.MoveTo(copyDiamond, iTween.Hash("x", toPos.x, "y", toPos.y, "delay", delayTime, "time", 1f, "easetype", iTween.EaseType.easeInSine));
			iTween.ValueTo(copyDiamond, iTween.Hash("from", 0.5f, "to", 0.3f, "delay", delayTime, "time", 1f, "easetype", iTween.EaseType.easeInSine,
			                                        "onstart", (Action<object>)((newVal) =>
			                                        {
			}),
			                                        "onupdate", (Action<object>)((newVal) =>
			                                        {
				Vector3 newScale = new Vector3((float)newVal, (float)newVal, 1f);
				copyDiamond.transform.localScale = newScale;
			}),
			                                        "oncomplete", (Action<object>)((newVal) =>
			                                                                       {
				Destroy(copyDiamond);
			})));
		}
		GameData.SingleInstance.CurrentUserPref.WatchRewardedLastTime = DateTime.Now;
		if (MyLocation == "InGameTopMenu") {
			GameData.SingleInstance.CurrentUserPref.WatchRewardedInGame = true;
		}
		IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
		// Add player gems
		FinancialHelper.SingleInstance.AddPlayerGems_NoPurchase(howManyGems, GemEarnedSources.RewardedAdWatched);
		
		// Refreshes the gem counter in the GUI 1.15 s later instead of right away.
		StartCoroutine(WaitAndShowGivenGems(1.15f, howManyGems));
	}
	
	IEnumerator WaitAndShowGivenGems (float waitTime, int howManyGems) {
		yield return new WaitForSeconds(waitTime);
		GUIManager.SingleInstance.WriteBoostersGemsToGUI();
	}

	IEnumerator WaitAndDeSortCanvas (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		canvasTopMenu.sortingOrder = 0;
	}

	void activateHighlightTween () {
		imgHighlightObj.SetActive(true);
		Vector3 imgHighlightLocation = imgHighlightObj.GetComponent<RectTransform>().localPosition;
		// Resets the highlight to y 125 before each start so the ping-pong always runs between 125
		// and -100. The first sweep waits 0.5 s on the home panel and 20 s in the in-game menu.
		imgHighlightLocation.y = 125;
		imgHighlightObj.GetComponent<RectTransform>().localPosition = imgHighlightLocation;
		float tweenWaitTime = 0.5f;
		if (MyLocation == "InGameTopMenu") {
			tweenWaitTime = 20f;
		}
		iTween.MoveTo(imgHighlightObj, iTween.Hash("name", "tween_WatchAdPanelHighlight", "y", -100f, "delay", tweenWaitTime, "time", 1f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "islocal", true));
		highlightTweenActive = true;
	}

	void deactivateHighlightTween () {
		imgHighlightObj.SetActive(false);
		highlightTweenActive = false;
	}

	#region show rewarded ad suggesting
	/// <summary>
	/// Suggests an ad only when the player has fewer than 80 gems and has finished more than 3
	/// games. The games check runs last, so it overrides the gem check.
	/// </summary>
	bool CheckRewardedSuggestConditions () {
		bool answer = false;
		if (GameData.SingleInstance.CurrentUserPref.Gems < 80) {
			answer = true;
		}
		//If total finished games are 3 or fewer, return false
		if (GameData.SingleInstance.CurrentUserPref.Count_TotalGameEnd <= 3) {
			answer = false;
		}
		return answer;
	}

	/// <summary>
	/// setMessage runs before ownership is set because it calls hideMessage, which clears the flag.
	/// Four coroutines then fire at 0, 1, 2 and 3 s. Each writes the offer text with "100" replaced
	/// by a random 6 to 13, so the number changes once a second while ownership holds.
	/// </summary>
	void OfferRewardedAd () {
		String msg = LocalizationService.Instance.GetTextByKey("txt_Financial_100Gems");
		setMessage("", false);
		rewardedOfferTextOwnership = true;
		for (int i = 0; i < 4; i++) {
			StartCoroutine(WaitAndChangeText(1f * i, msg.Replace ("100", UnityEngine.Random.Range (6, 14).ToString ()) + " ?"));
		}
	}

	IEnumerator WaitAndChangeText (float waitTime, String text) {
		Debug.Log("waitTime"+waitTime+", text:"+text);
		yield return new WaitForSeconds(waitTime);
		if (rewardedOfferTextOwnership) {
			messageBoxText.GetComponent<Text>().text = text;
		}
	}
	#endregion

	void OnEnable () {
		// Registration is deferred through DelayExecute, so rewardAd stays null for a moment after
		// enabling. That is why OnDisable checks it before unregistering.
		DelayExecute.ExecuteAfter (() => {
			rewardAd = AdsRequestHelper.getRewardedAdapter ();
			Debug.Log ("ADMOB Video Register #1");
			rewardAd.AddCallback (this);
		}, 0f);
	}

	void OnDisable () {
		Debug.Log ("ADMOB Video Unregister #1");
		if (rewardAd != null) {
			rewardAd.RemoveCallback (this);
		}
	}

	public void onRequest (AdsRequestHelper.AdsDriver sender, String networkName)
	{
	}

	/// <summary>
	/// Plays the ad only when the adapter is loaded and not busy and a tap left the state waiting
	/// (false). Loads arriving while idle or after a reward do nothing here.
	/// </summary>
	public void onLoad (AdsRequestHelper.AdsDriver sender, String networkName)
	{
		// Rewarded ad is not ready yet
		if (rewardAd.isBusy () || !rewardAd.isLoaded ()) {
			return;
		}
		Debug.Log ("ADMOB OnVideoLoaded from WatchAdPanel");
		// Play ad
		if (rewardedVideoComplete != null && !rewardedVideoComplete.Value) {
			Debug.Log ("OnVideoReady turn music off and show rewarded video");
			SingletonManager.Instance.SoundTrigger.TurnMusicOff ();
			hideMessage ();
			rewardAd.Show (this);
		}
	}

	public void onFail (AdsRequestHelper.AdsDriver sender, String msg)
	{
		Debug.Log("ADMOB OnVideoFailed from WatchAdPanel: " + msg);
		// A load the player is waiting for has failed: the blinking loading message gives way to
		// the no-ads message and the wait ends, so a later load does not auto-play.
		if (rewardedVideoComplete == false) {
			setMessage (LocalizationService.Instance.GetTextByKey ("txt_Financial_NoAdsAvailable"), false);
			rewardedVideoComplete = null;
		}
	}

	/// <summary>
	/// Runs every 10 s of real time after an ad opens. While the ad plays it keeps the music off
	/// and the message hidden, then re-arms itself. Once playback stops it restores music and
	/// timeScale and returns the state to idle, even when onClose was never received.
	/// </summary>
	public void checkRewardAdStatusAsync ()
	{
		if (rewardAd.isPlaying ()) {
			SingletonManager.Instance.SoundTrigger.TurnMusicOff ();
			hideMessage ();
			LeanTween.delayedCall (10f, checkRewardAdStatusAsync).setIgnoreTimeScale (true);
		} else {
			SingletonManager.Instance.SoundTrigger.SetMusicOn ();
			Time.timeScale = 1;
			rewardedVideoComplete = null;
		}
	}
}
