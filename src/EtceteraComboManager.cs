using System.Collections;
using UnityEngine;

/// <summary>
/// Review prompts: the device's review dialog (Prime31 Etcetera) and the game's store page.
/// </summary>
public static class EtceteraComboManager
{
	public static void AskForReview()
	{
		Prime31.EtceteraAndroid.askForReviewNow(StringHelper.Localize("Rate Us"), StringHelper.Localize("If you enjoy the game, please take a moment to rate it."));
	}

	public static void ShowReviewpage()
	{
		Application.OpenURL("market://details?id=" + TrackedBundleVersion.bundleIdentifier);
	}

	/// <summary>
	/// Runs on GameManager, so the prompt is dropped if the main scene is left before it is due.
	/// </summary>
	public static void WaitAndAskForReview(float seconds)
	{
		GameManager.instance.StartCoroutine(WaitAndAskForReviewCoroutine(seconds));
	}

	static IEnumerator WaitAndAskForReviewCoroutine(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		AskForReview();
	}
}
