/*
 * Runs the home screen: Start may redirect to the LevelLoader scene for the tutorial or a saved
 * game in progress, and otherwise sets up the back button, gem and XP displays, the theme, and a
 * welcome gift or upsell popup. Most button handlers write a SceneCommand, GameMode and related
 * fields into the shared GameData singleton and then load LevelLoader, so those fields must be set
 * before the LoadScene call. Theme switches save CurrentActiveTheme through IOManager before
 * re-skinning the screen. The class also runs the welcome-gift diamond animation, handles Facebook
 * login and Graph callbacks, and shows at most one info dialog at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;
using Facebook.Unity;

public class Intro : MonoBehaviour
{
    public GameObject CanvasGameMessageImage;
    public GameObject pnlGameMessageImage;
    public GameObject btnContinueGameMessage;
    public GameObject txtLogo;
    public GameObject txtHighScore;
    public GameObject btnSendFeedback;
    public GameObject btnFbLogin;
    public GameObject prefabShaman;
    public GameObject prefabFox;
    public Every every5Seconds;
    private Every every4_6Seconds;
    private Every every1minute;
    public GameObject pnlGameMessageImageOverlay;
    public GameObject imgDiamondObj;
    private Animation shamanAnim;
    public GameObject pnlXpRankCircle;
    public GameObject pnlExitGame;
    public GameObject imgBaloonChangeMask;
    private GameObject pnlMessage;
    public GameObject CanvasHome;
    public GameObject imgTopLine;

    private DailyReward dailyRewardGiven;
    private Vector3 chestInitialPosition;
    /// <summary>
    /// Set by CheckConsentForGDPR while the policy dialog is open and cleared when consent is
    /// accepted; Start reads it to hold back resuming a saved game.
    /// </summary>
    private bool consentPopupActive;
    private bool _authenticated;
    private bool _accountUpdated;
    private bool _welcomeGiftChecked;
    private bool _heyzapCalled;

    private void Start ()
    {
        // The float cast avoids integer division, which would turn 2048/1536 into 1. A ratio under
        // 1.45 is a wide screen (1024x768 gives about 1.33), so the scaler is shifted toward
        // matching height (0 matches width, 1 matches height).
        if(((float)Screen.height/Screen.width) < 1.45f)
        {
            CanvasHome.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.75f;
        }

        GameLog.SingleInstance.LogHomeScreenLoad();

        ManageHomeScreenWelcomeOffers();
        // Must run before the saved-game check below, because it sets consentPopupActive. The
        // tutorial branch does not look at that flag.
        CheckConsentForGDPR();

        Debug.Log("home 1111");

        // First Open
        if(!GameData.SingleInstance.CurrentUserPref.TutorialPlayed || GameData.SingleInstance.TutorialMode)
        {
			GameLog.SingleInstance.LogTutorialStarted();

            // The LevelLoader scene is started with these shared GameData values. LoadScene only
            // takes effect at the end of the frame, so the return is what stops the rest of Start
            // from building the home UI.
            GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
            GameData.SingleInstance.GameMode = GameModeEnum.Normal;
            GameData.SingleInstance.TutorialMode = true;

            SceneManager.LoadScene("LevelLoader");
            return;
        }

        // Kept in GameData so it is still available after the stored copy is reset below.
        GameData.SingleInstance.SavedGameInProgress = IOManager.SingleInstance.LoadGameInProgress();

        // A saved game is resumed only when no consent dialog was pushed. Otherwise the player
        // stays on Home until consent is accepted, which reloads the scene and runs this check
        // again.
        if (!consentPopupActive && GameData.SingleInstance.SavedGameInProgress != null)
        {
            IOManager.SingleInstance.ResetGameInProgress();
            
            GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
            GameData.SingleInstance.GameMode = GameModeEnum.Normal;
            SceneManager.LoadScene("LevelLoader");
            return;
        }


		// Back button operations
		SingletonManager.Instance.BackButtonAction.SetDefaultAction(
			() => pnlExitQuitGame_Clicked());

		GUIManager.SingleInstance.WriteBoostersGemsToGUI();
		SetupRankXpCircle();

		Debug.Log("Language  " + Application.systemLanguage);

		ChangeTheme();
		
		// The gift is granted only when at least one game has been started and WelcomeGiftGiven is
		// false. That flag is set only inside HideWelcomeGift, so the gift panel reappears on each
		// home load until it is dismissed.
		if (!ThemeOrganizerHome.hasShamanGhost)
		{
			if(GameData.SingleInstance.CurrentUserPref.Count_TotalGameStart>=1 // Just to be sure that user knows RANK
				&& GameData.SingleInstance.CurrentUserPref.WelcomeGiftGiven==false)
			{
				GiveWelcomeGift();
			}
			else
			{
				UpSellDecisionMaker.SingleInstance.DecideToShowWelcomePackPopup_OnHomeScreen();
			}
		}
		
		ManageIconsForPlatform();

	}

	/// <summary>
	/// Any theme value other than "winter", including the empty string used for the normal home,
	/// sets up the shaman with its mask. It also schedules ManageAnim to run 3 seconds from now and
	/// then every 5 seconds. The best-score text is refreshed for every theme.
	/// </summary>
	private void ChangeTheme()
	{
		if(GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme != "winter")
		{
			prefabShaman.GetComponent<ShamanRanking>().SetForUI("intro");
			prefabShaman.GetComponent<ShamanRanking>().WearMask();

			InvokeRepeating("ManageAnim", 3, 5);
			shamanAnim = prefabShaman.GetComponent<Animation>();
			shamanAnim.Play("shamanExcited2");
			shamanAnim.Play("shamanExcited2", PlayMode.StopAll);
			shamanAnim.Play("shamanExcited2", PlayMode.StopAll);
		}

		txtHighScore.GetComponent<Text>().text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_BestScore") + ": " + ScoreManager.SingleInstance.GetHighScoreOfTheme();
	}

	private void Update ()
	{

	}

	private void ManageAnim()
	{
		// Returns early when the theme has changed to winter after the repeating call was
		// scheduled.
		if (GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme == "winter")
			return;

		if (prefabShaman.GetComponent<Animation>().isPlaying == false)
		{
			// The integer Range excludes its upper bound, so the value is 0, 1 or 2. The shaman
			// replays only on 2, about one idle tick in three, and a further coin flip adds a
			// third Play call.
			int random = UnityEngine.Random.Range(0, 3);
			if (random== 0 || random==1) {
				// do nothing
			} else if (random == 2) {
				shamanAnim.Play("shamanExcited2");
				shamanAnim.Play("shamanExcited2", PlayMode.StopAll);
				if(UnityEngine.Random.Range(0,2) == 1)
					shamanAnim.Play("shamanExcited2", PlayMode.StopAll);

			} 
		}
	}

    /// <summary>
    /// Clicked on Level Play
    /// </summary>
	public void BtnPlay_Clicked ()
    {  
        // SendMessage finds the method by its string name on that GameObject, so renaming
        // ScheduleNotifications breaks this call without a compile error.
        SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("ScheduleNotifications");

		GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
		GameData.SingleInstance.CurrentChallengeData = null;
		GameData.SingleInstance.GameMode = GameModeEnum.Normal;
		SceneManager.LoadScene("LevelLoader");
		// Still runs, because LoadScene finishes only after the current frame.
		TGAdjust.inst.SetPlayButtonLocation(TGAdjust.PlayButtonLocation.HOME);
    }

    /// <summary>
    /// Clicked on Level Play
    /// </summary>
	public void BtnPlayWinter_Clicked ()
    {  
        SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("ScheduleNotifications");

		GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
		GameData.SingleInstance.CurrentChallengeData = null;
		GameData.SingleInstance.GameMode = GameModeEnum.Normal;

		// Only the first winter play flips the flag and saves it. Later plays skip the save.
		if (GameData.SingleInstance.CurrentUserPref.winterThemeUsed == false)
		{
			GameData.SingleInstance.CurrentUserPref.winterThemeUsed = true;
			IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
		}
		

		SceneManager.LoadScene("LevelLoader");
		TGAdjust.inst.SetPlayButtonLocation(TGAdjust.PlayButtonLocation.HOME);
    }
    
    public void BtnGoToWinterHome_Clicked()
	{
		// must be first, for thematic rate button image does not come back when new scene loaded
        GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme = "winter";
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        
        // deactivate change play level mode
		GameData.SingleInstance.CurrentChallengeData = null;

        // Both theme refreshes run after CurrentActiveTheme is saved, so this class's ChangeTheme
        // skips the shaman setup once the value is "winter".
        GetComponent<ThemeOrganizerHome>().ChangeTheme();

        ChangeTheme();

        // Trigger THEME CHANGE
		TGAdjust.inst.LogThemeSelected(TGAdjust.ThemeSelectionButton.HOME, "winter");

    }

    public void BtnGoToNormalHome_Clicked()
    {
        // must be first, for thematic rate button image does not come back when new scene loaded
        GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme = string.Empty;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);

        // deactivate change play level mode
		GameData.SingleInstance.CurrentChallengeData = null;

        GetComponent<ThemeOrganizerHome>().ChangeTheme();

        ChangeTheme();

        // Trigger THEME CHANGE
		TGAdjust.inst.LogThemeSelected(TGAdjust.ThemeSelectionButton.HOME, "shaman");

    }

    /// <summary>
    /// Clicked on Level Play
    /// </summary>
	public void BtnPlayTimeBased_Clicked ()
    {  
        SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("ScheduleNotifications");
       
            GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
            GameData.SingleInstance.CurrentChallengeData = null;
            GameData.SingleInstance.GameMode = GameModeEnum.TimeBased;
            SceneManager.LoadScene("LevelLoader");
        
    }

    /// <summary>
    /// Clicked on Level Play
    /// </summary>
	public void BtnPlayMoveBased_Clicked ()
    {  

       
            // Unlike the other play handlers, this one does not send ScheduleNotifications.
            GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
            GameData.SingleInstance.CurrentChallengeData = null;
            GameData.SingleInstance.GameMode = GameModeEnum.MoveBased;
            SceneManager.LoadScene("LevelLoader");
        
    }

    public void BtnPlayChallengeLevels_Clicked()
    {
        // Uses LoadLevelChallenge rather than LoadGameSingle while clearing CurrentChallengeData,
        // so LevelLoader receives the command with no challenge data attached.
        GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadLevelChallenge);
        GameData.SingleInstance.CurrentChallengeData = null;
        GameData.SingleInstance.GameMode = GameModeEnum.Normal;
        SceneManager.LoadScene("LevelLoader");
    }

    public void BtnChallenge_Clicked()
    {
        GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadChallengeHome);
        SceneManager.LoadScene("LevelLoader");
    }

    public void BtnSettingsClicked()
    {
        // RedirectedFrom records which screen opened Settings.
        GameData.SingleInstance.RedirectedFrom = "Home";
        GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadSettings);
        SceneManager.LoadScene("LevelLoader");
		TGAdjust.inst.LogSetting("Home");
    }

    public void BtnPlayTutorial_Clicked()
    {
		GameData.SingleInstance.CurrentSceneCommand = new SceneCommand(SceneCommandEnum.LoadGameSingle);
        GameData.SingleInstance.GameMode = GameModeEnum.Normal;
        GameData.SingleInstance.CurrentChallengeData = null;
        // Forces tutorial mode even if the tutorial was already played. Start's first-open check
        // also tests this flag.
        GameData.SingleInstance.TutorialMode = true;

        SceneManager.LoadScene("LevelLoader");
    }

    public void GiveWelcomeGift()
    {
        ShowWelcomeGift();
    }

    public void ShowWelcomeGift()
    {
        // The panel starts at 0.8 scale and springs to 1 over 0.5 seconds. Pressing back dismisses
        // it through HideWelcomeGift, so dismissing by back also grants the gems.
        CanvasGameMessageImage.SetActive(true);
        pnlGameMessageImage.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        iTween.ScaleTo(pnlGameMessageImage, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
        SingletonManager.Instance.BackButtonAction.SetOverrideAction(() =>
        {
            HideWelcomeGift();
        });
    }

    public void HideWelcomeGift()
    {
        // back button disable
        SingletonManager.Instance.BackButtonAction.DeleteOverrideAction();

        List<GameObject> diamondList = new List<GameObject>();
        // Looked up by name in the scene, so the diamonds fly to wherever that object is placed.
        Vector3 explosionPoint = GameObject.Find("imgBigDiamond").transform.position;

        // Creates 20 diamonds at random spots inside the overlay (x from -100 to 100, y from 0 to
        // 100). After a random 0 to 0.3 second delay, each one moves to the big diamond's world
        // position over 1 second while shrinking from 0.8 to 0.4.
        for (int i = 0; i < 20; i++)
        {
            GameObject diamond = Instantiate(imgDiamondObj);
            diamond.transform.SetParent(pnlGameMessageImageOverlay.transform);
            diamond.SetActive(true);
            float rndDelay = UnityEngine.Random.Range(0f, 0.3f);
            diamond.GetComponent<RectTransform>().localPosition = new Vector3(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(100f, 0f), -1);
            diamond.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);

            iTween.MoveTo(diamond, iTween.Hash("x", explosionPoint.x, "y", explosionPoint.y, "delay", rndDelay, "time", 1f, "easetype", iTween.EaseType.easeInSine));
            iTween.ScaleTo(diamond, iTween.Hash("x", 0.4f, "y", 0.4f, "delay", rndDelay, "time", 1f, "easetype", iTween.EaseType.easeInBack));

            diamondList.Add(diamond);
        }

        // Tweens from 0 to 0, so the tween only serves as a timer. At 1 second the onstart
        // callback adds 60 gems, marks the gift as given and saves. At about 1.8 seconds
        // oncomplete destroys the diamonds, hides the canvas and reactivates the panel that the
        // shrink tween below deactivated, so the gift can be shown again later.
        iTween.ValueTo(pnlGameMessageImageOverlay, iTween.Hash("from", 0, "to", 0, "delay", 1f, "time", 0.8f
            , "onstart", (System.Action<System.Object>)((newVal) =>
            {
                SingletonManager.Instance.SoundTrigger.PlayGemsEarned();
                FinancialHelper.SingleInstance.AddPlayerGems_NoPurchase(60, GemEarnedSources.WelcomeGift);

                GameData.SingleInstance.CurrentUserPref.WelcomeGiftGiven = true;
                IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);

                GUIManager.SingleInstance.WriteBoostersGemsToGUI();
			})
            , "onupdate", (System.Action<System.Object>)((newVal) =>
            {
            })
            , "oncomplete", (System.Action<System.Object>)((newVal) =>
            {
                for (int i = 0; i < diamondList.Count; i++)
                {
                    Destroy(diamondList[i]);
                }
                CanvasGameMessageImage.SetActive(false);
                pnlGameMessageImage.SetActive(true);

                GUIManager.SingleInstance.WriteBoostersGemsToGUI();
            })));

        // Runs alongside the diamonds: the panel shrinks from scale 1 to 0.5 over 0.3 seconds and
        // is then deactivated. The z scale is set to 0.
        iTween.ValueTo(pnlGameMessageImage, iTween.Hash("from", 1f, "to", 0.5f, "time", 0.3f
            , "onupdate", (System.Action<System.Object>)((newVal) =>
            {
                pnlGameMessageImage.GetComponent<RectTransform>().localScale = new Vector3((float)newVal, (float)newVal, 0);
            })
            , "oncomplete", (System.Action<System.Object>)((newVal) =>
            {
                pnlGameMessageImage.SetActive(false);
            })));
    }

    public void ContactUs_Clicked()
    {
        string email = GameData.SingleInstance.ContactEmailAddress;
        string subject = MyEscapeURL("My FeedBack About Slidey");
        // The player's CurrentUserGSId is added at the end of the email body.
        string body = MyEscapeURL("Dear Altazo Games, \r\nWhat I like about Slidey :\r\n\r\nWhat I don't like about Slidey :\r\n\r\n\r\n\r\n\r\n\r\n" + GameData.SingleInstance.CurrentUserGSId);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void LoadIfFBLoggedIn()
    {
    }

    public void btnFacebookLoginClicked()
    {
            List<string> readPermissions = new List<string>();
            readPermissions.Add("public_profile");
            readPermissions.Add("email");
            readPermissions.Add("user_friends");
            // The result comes back asynchronously through FacebookLoginResult.
            FB.LogInWithReadPermissions(readPermissions, FacebookLoginResult);
    }

    private void FacebookLoginResult(ILoginResult result)
    {
        Debug.Log("FacebookLoginResult : " + result.RawResult);

        // Checks run in order: null, error text, cancellation, then a non-empty RawResult. Only
        // that last case marks the account connected and saves it. Each failure shows the same
        // localized message, with the error or raw result added where there is one.
        if (result == null)
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_FacebookLoginFailed"));
        } else if (!string.IsNullOrEmpty(result.Error))
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_FacebookLoginFailed") + Environment.NewLine + result.Error);
        }
        else if (result.Cancelled)
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_FacebookLoginFailed") + Environment.NewLine + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
			GameData.SingleInstance.CurrentUserPref.FacebookConnected = true;
            IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        }
        else
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_FacebookLoginFailed"));
        }
    }

    private void GetFriends(ILoginResult fbResult) {
		FB.API("/me/friends", HttpMethod.GET, GetFriendsCallBack);
    }

	private void GetFriendsCallBack(IGraphResult result)
	{
		// Expects a JSON object whose "friends" entry holds a "data" array of objects with "id"
		// and "first_name". If the key is missing, GameData.friendsList is replaced with an empty
		// list. Entries of any other shape throw on the casts.
		Dictionary<string, object> friendResult = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;

		object val;
		List<object> friendsData = new List<object>();
		List<SocialLeaderBoardItem> friendsList = new List<SocialLeaderBoardItem>();

		if(friendResult.TryGetValue("friends",out val)){
			friendsData = (List<object>)((Dictionary<string, object>)(val))["data"];
			for(int i=0;i<friendsData.Count;i++){
				SocialLeaderBoardItem item = new SocialLeaderBoardItem();
				Dictionary<string, object> singleObj = (Dictionary<string, object>)friendsData[i];
				item.fbID = (string)singleObj["id"];
				item.name = (string)singleObj["first_name"];
				friendsList.Add(item);
				}
		}
		GameData.SingleInstance.friendsList = friendsList;
    }
        
    private void GetPublicProfile(){
		FB.API("/me", HttpMethod.GET, GetMyProfileCallBack);		
    }

    private void GetMyProfileCallBack(IGraphResult result)
    {
        Dictionary<string, object> myProfileResult = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        // The id is stored both in GameData for the session and in the user preferences, which are
        // saved.
        GameData.SingleInstance.CurrentUserGSName = (string)myProfileResult["name"];
        GameData.SingleInstance.CurrentUserGSFacebookId = (string)myProfileResult["id"];

        GameData.SingleInstance.CurrentUserPref.UserFacebookId = (string)myProfileResult["id"];
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
    }

    public void btn_InviteFriends_Clicked()
    {
        string url = GameData.SingleInstance.GameRateUrlAndroid;

        // Passes the Android rate URL as the app link and no preview image.
        FB.Mobile.AppInvite(new Uri(url), null, InviteFriendsCallback);
    }


    public void InviteFriendsCallback(IAppInviteResult inviteResult)
	{

	}

    public void ShowMessage(string message)
    {
        // Only one message dialog is shown at a time: while pnlMessage is set, new messages are
        // dropped. The hide-complete action clears the reference so the next call can push a new
        // dialog.
        if (pnlMessage == null)
		{
            pnlMessage = UILoader.Instance.PushDialog(UIPrefabs.panelInfo);
            var infoDialog = pnlMessage.GetComponent<DialogInfo>();
            infoDialog.animationType = Dialog.AnimationType.None;// Global Setting
            infoDialog.SetOnHideCompleteAction(() => { pnlMessage = null; });
            infoDialog.SetText(message);
        }
    }

    public void HideMessage()
    {
	    if (pnlMessage != null)
        {
			// Clearing the reference here as well as in the hide callback keeps ShowMessage usable
			// even if the callback comes later.
			pnlMessage.GetComponent<Dialog>().HideAndCleanUp();
			pnlMessage = null;
		}
	}

    public void btn_PopupTest_Clicked()
    {
        SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("ShowNativePopup", "Test Popup _Seems like it works huh? ");
    }

    public void SetupRankXpCircle()
    {
        // Passes 0 as the first value and CurrentXP both as the second and the fourth argument,
        // along with the player's ShamanRank.
        pnlXpRankCircle.GetComponent<XPRankCircle>().InitiateHome(0, GameData.SingleInstance.CurrentUserPref.CurrentXP, GameData.SingleInstance.CurrentUserPref.ShamanRank, GameData.SingleInstance.CurrentUserPref.CurrentXP, true);
    }

    public void RateNow_Clicked()
    {
        Application.OpenURL(GameData.SingleInstance.GameRateUrlUnified);
    }

    public void pnlExitCancel_Clicked()
    {
        pnlExitGame.SetActive(false);
    }

    public void pnlExitQuitGame_Clicked()
    {
        // Start sets this as the default back-button action, so back on the home screen quits the
        // app unless an override, such as the welcome gift's, is active.
        Application.Quit();
    }

    public void ShowChangeMaskBaloon()
    {
        // Fires only when the shaman is unlocked and a 50% roll passes. The balloon then appears
        // after a random 5 to 10 second wait.
        if(GameData.SingleInstance.CurrentUserPref.ShamanUnlockedInGame && UnityEngine.Random.Range(0,2)==1) // add some gap between times
        {
            StartCoroutine(WaitAndShowBaloon(UnityEngine.Random.Range(5f, 10f)));
        }
    }
    private IEnumerator WaitAndShowBaloon(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        imgBaloonChangeMask.SetActive(true);
        // Starts squashed at 0.8 by 0.5 and springs to full size over 0.5 seconds.
        imgBaloonChangeMask.transform.localScale = new Vector3(0.8f, 0.5f, 1f);
        iTween.ScaleTo(imgBaloonChangeMask.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
    }
    public void HideChangeMaskBaloon()
    {
        imgBaloonChangeMask.SetActive(false);
    }


    public void btnBuyGem_Clicked()
    {
        SingletonManager.Instance.CanvasManager.ShowBuyGemModal("Home");
    }

	public void ManageHomeScreenWelcomeOffers()
	{
	}
	
	public void AddGem()
    {
		// Adds 20000 gems, recorded under the WelcomeGift source.
		FinancialHelper.SingleInstance.AddPlayerGems_NoPurchase(20000, GemEarnedSources.WelcomeGift);
	}


    public void ChangeLanguage(string language)
    {
        // Reloading Home runs Start again, so every text is read again in the new language.
        MonoSingleton<LocalizationService>.Instance.Localization = language;
        SceneManager.LoadScene("Home");

		// TGAdjust.inst is null-checked here, unlike the play handlers.
		if(TGAdjust.inst != null)
			TGAdjust.inst.SetScene(TGAdjust.SceneName.HOME);
    }

    private void InitGameAnalytics()
    {
        Debug.Log("GameAnalytics: Initializing started..");
		GameAnalytics.Initialize();
    }

    private void CheckConsentForGDPR()
    {
        // A value of -1 in consentGiven means no answer has been recorded yet. The accept handler
        // is attached by the child path inside the dialog prefab, so renaming that button breaks
        // the link silently.
        if(GameData.SingleInstance.CurrentUserPref.isGDPRArea == 1 && GameData.SingleInstance.CurrentUserPref.consentGiven == -1)
        {
            var panelPolicyUpdate = UILoader.Instance.PushDialog(UIPrefabs.panelPolicyUpdate);
            panelPolicyUpdate.transform.Find("pnlPopupBackground/BtnContinueAfterInterstitialFail").GetComponent<Button>().onClick.AddListener(btn_AcceptConsentClicked);
            consentPopupActive = true;
        }
    }

    public void btn_AcceptConsentClicked()
    {
        consentPopupActive = false;
        // Saving 1 stops CheckConsentForGDPR from showing the dialog again. Reloading Home then
        // lets Start resume any saved game.
        GameData.SingleInstance.CurrentUserPref.consentGiven = 1;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        SceneManager.LoadScene("Home");


        if (TGAdjust.inst != null)
            TGAdjust.inst.SetScene(TGAdjust.SceneName.HOME);
    }

    public void ManageAndroidLeaderboardConnectedStatus(bool connected)
    {
    }

    public void ManageIconsForPlatform()
    {
        // Passes the game-service connection state as it is when the home screen starts.
        ManageAndroidLeaderboardConnectedStatus(UM_GameServiceManager.Instance.IsConnected);
    }


}
