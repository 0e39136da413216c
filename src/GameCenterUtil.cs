using UnityEngine;
using System;
using SA.Common.Pattern;
using SA.Common.Models;

public class GameCenterUtil : MonoBehaviour {
     
	/// <summary>
	/// Set true once the leaderboard UI has been shown for the current request, so the connect
	/// callback does not show it a second time.
	/// </summary>
	bool	showLeaderboardTaskComplete	=	false;
	/// <summary>
	/// True only while a ShowLeaderBoard request is waiting on a connect; Start always clears it so
	/// an automatic connect never opens the leaderboard.
	/// </summary>
	bool	forceToShowLeaderboardWhenConnected	=	false;
	/// <summary>
	/// One shared handler that is subscribed before each Connect and removed after the first
	/// connect, so the event never holds it longer than needed.
	/// </summary>
	Action onGameCenterConnected	=	null;
	
	void Start () {
		
		try {
				// Only if network reacability, player not connected (earlier by default)
				// But only after 3 sessions, to avoid showing the sign-in dialog on the startup so many times.
				// And never again in case User has already tried to show the sign-in dialog and refused about it.
				
                if ((Application.internetReachability != NetworkReachability.NotReachable)
	                &&
	                (!(Singleton<UM_GameServiceManager>.Instance.IsConnected))	
	                &&
					(GameData.SingleInstance.CurrentUserPref.Count_HomeScreenLoad >= 3)
					&&
                    (GameData.SingleInstance.CurrentUserPref.GameCenterAutoConnectStatus != (int)Constants.GameCenterAutoConnectStatus.SkipConnection)
                   )
				{		// 1. if scores need to be submitted or connection status needs update.
						// 2. attemt for first time, automatic connect
	                   if (!Singleton<UM_GameServiceManager>.Instance.IsConnected)
						{		
								// If not connected, then connect.

								// Setup connect callback method to save state as connected & submit socres, states etc.
								if(null == onGameCenterConnected)
								{
									// Created lazily so the same delegate instance can later be
									// removed from OnPlayerConnected.
									onGameCenterConnected = () => { OnPlayerConnectedSaveThisState();};
								}
								
								// Clears any pending request so an automatic connect never opens
								// the leaderboard.
								forceToShowLeaderboardWhenConnected		=	false;		// Do not show leaderboard
								
								// Also connect to recieve connect/fail message
								UM_GameServiceManager.OnPlayerConnected += onGameCenterConnected;
								// The subscription above must come before Connect, or a quick
								// connect result would be missed.
								Singleton<UM_GameServiceManager>.Instance.Connect();
								
								Debug.Log("Checking if score is already sent to server : "+GameData.SingleInstance.CurrentUserPref.UserHighScoreSentToServer);
								
								// Also initial status for first-time, means attempt for connect and connection result
								if(GameData.SingleInstance.CurrentUserPref.GameCenterAutoConnectStatus == (int)Constants.GameCenterAutoConnectStatus.NotConnected)
								{		// can be connected or not, but atleast try only once
                                        // Effect update for next session. No more attempt for game center.
										GameData.SingleInstance.CurrentUserPref.GameCenterAutoConnectStatus = (int)Constants.GameCenterAutoConnectStatus.SkipConnection;
										// Saved right after the attempt, whatever its result, so a
										// refused sign-in does not prompt again in later sessions;
										// a successful connect later overwrites this with
										// Connected.
										IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
								}										
								
						}
				}
				
		}catch(Exception exp){
				Debug.LogException(exp);			
		}
		
	} // ---- end of Start()
	
	/// <summary>
	/// Scores go to the timed-mode board; while not CONNECTED the score is dropped, not queued.
	/// </summary>
	public void SubmitTimedSinglePlayerScore(int score){
		Debug.Log("SubmitTimedSinglePlayerScore received score:"+score);
		if(Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED){
			Singleton<UM_GameServiceManager>.Instance.SubmitScore(Constants.LeaderboardTimedModeID, score);
		}
	}	
	
	/// <summary>
	/// While not CONNECTED the score is dropped here; the unsent high score is only resent by the
	/// connect callback when UserHighScoreSentToServer is false.
	/// </summary>
	public void SubmitSinglePlayerScore(int score){
		Debug.Log("SubmitSinglePlayerScore received score:"+score);
		if(Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED){
			Singleton<UM_GameServiceManager>.Instance.SubmitScore(Constants.LeaderboardID, score);
		}
	}
	
	/// <summary>
	/// Exceptions while logging the result are swallowed so a bad result object cannot break the
	/// caller.
	/// </summary>
	public void OnScoreSubmitted(GK_LeaderboardResult	result){
		try{
			if(result.IsSucceeded) {
                Debug.Log("GameCenter Submission Success");
			} else {
			    Debug.Log("GameCenter Submission Failed: "+result.Error);
            }
		}catch(Exception){
		
		}		
	}
		
	/// <summary>
	/// If not connected, starts a connect and leaves the pending show to the connect callback; if
	/// connected, shows the board at once.
	/// </summary>
	public void ShowLeaderBoard(){
		//if task is not complete, let this method show it.
		try{
                Debug.Log("Trying to Show Leaderboard..");
				
			
                if ( !(Singleton<UM_GameServiceManager>.Instance.IsConnected) ){
						
						// Setup connect callback method to save state as connected & submit socres, states etc, if necessary.
						if(null == onGameCenterConnected)
						{
							onGameCenterConnected = () => { OnPlayerConnectedSaveThisState();};
						}
						
						// As not connected, connect to recieve connect/fail message
						// Removed first: a connect still pending from Start or an earlier tap
						// already holds it, and it must not be subscribed twice.
						UM_GameServiceManager.OnPlayerConnected -= onGameCenterConnected;
						UM_GameServiceManager.OnPlayerConnected += onGameCenterConnected;
						
						// Marks the show as pending so the connect callback opens the board.
						forceToShowLeaderboardWhenConnected		=	true;
						showLeaderboardTaskComplete				=	false;
						
                        Singleton<UM_GameServiceManager>.Instance.Connect();
                }else {
                        Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(Constants.LeaderboardID);	
						
						// Save state
						showLeaderboardTaskComplete				=	true;
						forceToShowLeaderboardWhenConnected		=	false;	
                }
				
		}catch(Exception exp){
				Debug.LogException(exp);
		}		
	}	
	
	// Callback function when Player connected
	public void OnPlayerConnectedSaveThisState()
	{
		// Runs on every OnPlayerConnected while subscribed; each step checks state, so a repeated
		// call does not resubmit or reshow.
		try{
                        // Set status as connected, if not already saved so.
						if(GameData.SingleInstance.CurrentUserPref.GameCenterAutoConnectStatus != (int)Constants.GameCenterAutoConnectStatus.Connected)
						{		// Auto-connect status update
								GameData.SingleInstance.CurrentUserPref.GameCenterAutoConnectStatus = (int)Constants.GameCenterAutoConnectStatus.Connected;
									
								// Save it
								IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
						}				
						
						Debug.Log("Checking if highscore already submitted to server..  : "+GameData.SingleInstance.CurrentUserPref.UserHighScoreSentToServer);
						// The intro scene may not be loaded when the connect finishes, so the
						// status update is skipped then.
						if(SingletonManager.Instance.IntroScene != null)
						{
								SingletonManager.Instance.IntroScene.ManageAndroidLeaderboardConnectedStatus(Singleton<UM_GameServiceManager>.Instance.IsConnected);
						}
						// After successfull connection, pending tasks that are necessary
						
						// 1. Send user-status to server, if not sent
						if( !GameData.SingleInstance.CurrentUserPref.UserHighScoreSentToServer 
						    && Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED ) 
						{
			                        Debug.Log("Submitting highscore...");
									SubmitSinglePlayerScore(GameData.SingleInstance.CurrentUserPref.UserHighScore);
							
	                                // The flag is set and saved right after the submit call,
	                                // without waiting for its result, so a failed submit is not
	                                // retried.
	                                GameData.SingleInstance.CurrentUserPref.UserHighScoreSentToServer = true;
									GameData.SingleInstance.CurrentUserPref.GameCenterAutoConnectStatus = (int)Constants.GameCenterAutoConnectStatus.Connected;
									IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
						}else {
							Debug.Log("Did not submit, Connection state: "+Singleton<UM_GameServiceManager>.Instance.ConnectionSate);
						}
						
						
						// 2. Show Leader-board if task not complete and connected
						if(forceToShowLeaderboardWhenConnected && !showLeaderboardTaskComplete && Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED )
						{		// Show leaderboard as this was the pending task
                                Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(Constants.LeaderboardID);	
						
								// Save state
								showLeaderboardTaskComplete		=	true;
								forceToShowLeaderboardWhenConnected			=	false;		// Do not force to show, as already shown in pending task.
						}


                        // Settings for next time
                        if (onGameCenterConnected != null)
                        {       // Not required any more till the applicaiton process remains in memory
                                // Removing the handler and nulling it lets the next Start or
                                // ShowLeaderBoard subscribe a fresh one, so the handler is never
                                // subscribed twice.
                                UM_GameServiceManager.OnPlayerConnected -= onGameCenterConnected;
                                onGameCenterConnected = null;
                        }
						
		}catch(Exception exp){
				Debug.LogException(exp);
		}
	}

    public void RateClicked()
    {
        Application.OpenURL(GameData.SingleInstance.GameRateUrlUnified);
    }
    
}//end of class
