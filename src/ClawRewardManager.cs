using System;
using UnityEngine;

/// <summary>
/// The claw machine's prize reset: new prizes load when the reset time comes or the player pays
/// to restock, and the next reset is RESET_HOURS later. The reset time is kept in PlayerPrefs.
/// </summary>
public static class ClawRewardManager
{
	const string PREF_RESET_TIME = "ClawPrizesResetTime";
	const string PREF_HAS_NEW_PRIZES = "ClawHasNewPrizes";
	const int RESET_HOURS = 6;

	/// <summary>
	/// True while new prizes are being loaded; the machine ignores play, restock and leave then.
	/// </summary>
	public static bool isRefillingPrizes { get; private set; }

	/// <summary>
	/// Zero or less once the reset time has passed, and before prizes were ever loaded.
	/// </summary>
	public static int secondsToReset
	{
		get
		{
			string resetTicks = PlayerPrefs.GetString(PREF_RESET_TIME);
			if (resetTicks.Length == 0)
			{
				return 0;
			}
			return (int)(new DateTime(long.Parse(resetTicks)) - UnbiasedTime.Instance.Now()).TotalSeconds;
		}
	}

	/// <summary>
	/// True while a reset is due, so prizes the player has not seen wait in the machine, or when
	/// set; showing the machine sets it false.
	/// </summary>
	public static bool hasNewPrizes
	{
		get { return secondsToReset <= 0 || PlayerPrefs.GetInt(PREF_HAS_NEW_PRIZES) == 1; }
		set { PlayerPrefs.SetInt(PREF_HAS_NEW_PRIZES, value ? 1 : 0); }
	}

	public static void DoLoadNewPrizes()
	{
		isRefillingPrizes = true;
		PlayerPrefs.SetString(PREF_RESET_TIME, UnbiasedTime.Instance.Now().AddHours(RESET_HOURS).Ticks.ToString());
		UIClawMachine.SetButtonsToReady();
		isRefillingPrizes = false;
	}
}
