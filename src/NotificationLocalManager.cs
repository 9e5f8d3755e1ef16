using System;
using UnityEngine;

/// <summary>
/// The reminder switch and the local notifications it schedules through the device's
/// notification service.
/// </summary>
public static class NotificationLocalManager
{
	const string PREF_NOTIFICATION_ENABLED = "NotificationEnabled";

	/// <summary>
	/// Raised when reminders are switched on, for each kind of reminder to schedule itself.
	/// </summary>
	public static event Action scheduleNotificationsEvent;

	public static bool isEnabled
	{
		get { return PlayerPrefs.GetInt(PREF_NOTIFICATION_ENABLED) == 1; }
		private set { PlayerPrefs.SetInt(PREF_NOTIFICATION_ENABLED, value ? 1 : 0); }
	}

	/// <summary>
	/// Switching on schedules the reminders; switching off cancels every scheduled one.
	/// </summary>
	public static void Toggle()
	{
		isEnabled = !isEnabled;
		if (!isEnabled)
		{
			Prime31.EtceteraAndroid.cancelAllNotifications();
		}
		else if (scheduleNotificationsEvent != null)
		{
			scheduleNotificationsEvent();
		}
	}

	public static void ScheduleFixedTimeNotifications(string title, string body, DateTime dateTime, string sound)
	{
		if (isEnabled)
		{
			Prime31.EtceteraAndroid.scheduleNotification((long)(dateTime - DateTime.Now).TotalSeconds, title, body, body, sound);
		}
	}
}
