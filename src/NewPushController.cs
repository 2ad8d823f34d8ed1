/*
 * On Start, initializes the UTNotifications manager and cancels all pending notifications. It then
 * schedules three daily repeating local notifications at fixed local times, each with the same
 * localized header and its own localized text, and deactivates its object. The delay to the first
 * firing is the gap from now to that time of day, pushed a day ahead when the time has already
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Pattern;


[System.Serializable]
public class PushDate
{
	public int count;
	/// <summary>
	/// Time of day as a string that TimeSpan.Parse reads, such as "9:00".
	/// </summary>
	public string time;
	public string text;
	public System.TimeSpan repeatTimeSpan;
	
	public int id;
	
	public PushDate(int id, string time, string text, int count, System.TimeSpan repeatTimeSpan)
	{
		this.id = id;
		this.time = time;
		this.text = text;
		this.count = count;
		this.repeatTimeSpan = repeatTimeSpan;
	}
}

public class NewPushController : MonoBehaviour
{
	private bool m_notificationsEnabled;

	private const string HEADER_KEY = "#PushHeaderDailyReward";

	void Start ()
	{
		Init();
	}

	
	private void Init()
	{
		UTNotifications.Manager nManager = UTNotifications.Manager.Instance;
		var ok = nManager.Initialize(true);
		
		Debug.Log ("UTNotifications Initialize: " + ok);
		
		m_notificationsEnabled = nManager.NotificationsEnabled();
		
		// Cancelling first keeps each start from stacking duplicate schedules on top of the
		// earlier ones.
		CancelAllLocalNotifications();

		List<PushDate> pushDates = new List<PushDate>();
		pushDates.Add(new PushDate(0, "9:00", "#PushTextDailyReward", 7, System.TimeSpan.FromDays(1)));
		pushDates.Add(new PushDate(1, "16:00", "#PushTextAfterStartGame", 7, System.TimeSpan.FromDays(1)));
		pushDates.Add(new PushDate(2, "19:00", "#PushHeaderAfterPush", 7, System.TimeSpan.FromDays(1)));

		// Seconds are dropped, so delays are computed from the start of the current minute.
		var nowTime = System.TimeSpan.FromHours(System.DateTime.Now.Hour) + System.TimeSpan.FromMinutes(System.DateTime.Now.Minute);

		foreach (var pushDate in pushDates)
		{
			var time = System.TimeSpan.Parse(pushDate.time);
			// Example: at 17:30, 16:00 gives -1:30, which becomes 22:30 after adding one day, so
			// 81000 seconds.
			time = time.Add(-nowTime);

			// Equal counts as passed too, so at exactly 9:00 the first firing is the next day.
			if (time.TotalSeconds <= 0)
				time = time.Add(pushDate.repeatTimeSpan);

			// A one-day repeat gives 86400 seconds.
			ScheduleNotification(pushDate, (int)(time.TotalSeconds), (int)pushDate.repeatTimeSpan.TotalSeconds);
		}

		// The object is switched off after scheduling, so this runs once per Start.
		gameObject.SetActive(false);
	}

	
	public static void ScheduleNotification(PushDate date, int time, int repeatDelaySecond) {
		
		string title = Localization.GetText(HEADER_KEY);
		string text = Localization.GetText(date.text);
		
		// The PushDate id is passed as the notification id.
		ScheduleLocalNotification (date.id, title, text, time, repeatDelaySecond);
	}
	
	public static void CancelAllLocalNotifications()
	{
		UTNotifications.Manager nManager = UTNotifications.Manager.Instance;
		nManager.CancelAllNotifications();
	}
	
	
	public static void ScheduleLocalNotification(int id, string title, string message, int seconds, int repeatDelaySecond) {

		// Any positive delay schedules a repeating notification; zero or less schedules one firing
		// only.
		if (repeatDelaySecond > 0)
		{
			UTNotifications.Manager nManager = UTNotifications.Manager.Instance;
            nManager.ScheduleNotificationRepeating(seconds, repeatDelaySecond, title, message, id);
		}
		else
		{
			UTNotifications.Manager nManager = UTNotifications.Manager.Instance;
            nManager.ScheduleNotification(seconds, title, message, id);		
        }
		
    }
    
    /// <summary>
    /// Shows an Android toast through AndroidNotificationManager, separate from the scheduled
    /// notifications.
    /// </summary>
    public static void ToastNotification(string title)
    {
    	AndroidNotificationManager.Instance.ShowToastNotification(title);
    }
}
