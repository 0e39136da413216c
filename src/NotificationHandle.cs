/*
 * Schedules local reminder notifications for returning to the game, plus one piggy bank reminder.
 * ScheduleNotifications first clears ids 1 to 9, then picks messages from the player's XP progress
 * and hands each to scheduleNotification. scheduleNotification turns a delay in seconds into a
 * local DateTime counted from now. The piggy bank reminder uses its own id, 101, so the batch
 * reschedule never touches it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class NotificationHandle : MonoBehaviour {
    public Texture2D notificationIcon;

	/// <summary>
	/// Cancelling only reaches the ids in this list, so any new id scheduled below must be added
	/// here, or it will not be cleared before rescheduling.
	/// </summary>
	List<int> defaultNotificationIds = new List<int>{1,2,3,4,5,6,7,8,9};

	public void ScheduleNotifications(){
        int toAdjust = 0;
        // For hours 1 through 9 inclusive, every delay gets 28800 seconds (8 hours) added. For
        // example, a one-day reminder set at 03:00 becomes 86400 + 28800 = 115200 seconds and
        // fires at 11:00 the next day.
        if ((DateTime.Now.Hour >= 1) && (DateTime.Now.Hour <= 9)){
            toAdjust = 28800;
            Debug.Log("Shifting notification time to not to disturb user in the middle of the night");
        }
        Debug.Log("ScheduleNotifications call start");
		// Clearing first makes a repeat call replace the earlier batch instead of adding to it.
		cancelDefaultNotifications();

	    float xpPercent = RankUtility.Instance.CalculateXpPercentInCurrentRank(GameData.SingleInstance.CurrentUserPref.ShamanRank, GameData.SingleInstance.CurrentUserPref.CurrentXP);
        int neededXpInCurrentRank = RankUtility.Instance.GetNeededXPInCurrentRank(GameData.SingleInstance.CurrentUserPref.ShamanRank, GameData.SingleInstance.CurrentUserPref.CurrentXP);

        // Above 0.2, ids 1 and 2 carry the XP progress text; otherwise only id 3 is set. Either
        // way ids 4 to 9 follow, and the earlier cancel removes whichever branch ran before.
        if (xpPercent > 0.2f)
	    {
	        scheduleNotification(1, "Slidey", "You gained " + GameData.SingleInstance.CurrentUserPref.CurrentXP + " out of " + neededXpInCurrentRank + " XP already.. Play now and reach to next rank",
	            86400 + toAdjust); // 1 day
            scheduleNotification(2, "Slidey", "You gained " + GameData.SingleInstance.CurrentUserPref.CurrentXP + " out of " + neededXpInCurrentRank + " XP already.. Play now and reach to next rank",
                432000 + toAdjust); // 5 days
	    }
	    else
	    {
	        scheduleNotification(3, "Slidey", "Good time to play Slidey?",
	            86400 + toAdjust); // 1 day
	    }

		scheduleNotification(4, "Slidey","Rank up your skills, get access to surprises and gifts.",
				259200 + toAdjust);// 3 days
		scheduleNotification(5, "Slidey","Play, earn XP and Rank up! Surprises are waiting :)",
				604800 + toAdjust);// 7 days
		scheduleNotification(6, "Slidey","Play, earn XP and Rank up! Surprises are waiting :)",
				1209600 + toAdjust);// 14 days
		scheduleNotification(7, "Slidey","Little shaman missed you a lot! Come back and play with him again",
                2592000 + toAdjust);// 30 days
		scheduleNotification(8, "Slidey","Little shaman missed you a lot! Come back and play with him again",
                5184000 + toAdjust);// 60 days
        scheduleNotification(9, "Slidey", "Little shaman missed you a lot! Come back and play with him again",
                10368000 + toAdjust);// 120 days

        Debug.Log("ScheduleNotifications call ended");
	}

    public int GetSDKLevel()
    {
        // Reads the static SDK_INT field through JNI, so this only works on an Android player.
        var clazz = AndroidJNI.FindClass("android.os.Build$VERSION");
        var fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
        return AndroidJNI.GetStaticIntField(clazz, fieldID);
    }

    void cancelDefaultNotifications()
    {
		foreach (int id in defaultNotificationIds) {
			cancelNotification(id);
		}
    }

	void cancelNotification(int id)
	{
		NotificationManager.Cancel(id);
	}

	void scheduleNotification(int id, string title, string body, int delay)
    {
		DateTime notificationDateTime = DateTime.Now.AddSeconds(delay);

		Notification notification = new Notification("iconlocalnotif", title, body);
		notification.SetSticky(false);

		NotificationManager.ShowNotification(id, notification , notificationDateTime , -1);
    }

    /// <summary>
    /// Id 101 is outside the default list, so cancelDefaultNotifications leaves this reminder in
    /// place.
    /// </summary>
    public void ScheduleNotificationForPiggyBankTimeout()
    {
        string title = "Slidey";
        string body = "1 hour left to buy piggy bank contents with a super discount!";
        // Fires one hour before the offer ends; for example 24 active hours gives 23 * 3600 =
        // 82800 seconds.
        int delay = (Constants.PiggyBankOfferActiveHours - 1) * 3600;
        scheduleNotification(101, title, body, delay);
    }

    public void CancelNotificationForPiggyBankTimeout()
    {
        cancelNotification(101);
    }
 
}
