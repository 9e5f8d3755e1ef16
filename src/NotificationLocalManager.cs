using System;
using UnityEngine;

/// <summary>
/// The reminder switch and the local notifications it schedules; the device's notification
/// service is a stand-in that records each schedule.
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
			Engine.Record("Notification", "cancel all");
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
			Engine.Record("Notification", string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2} ({3})", dateTime, title, body, sound));
		}
	}
}
