// The main scene's ads and sharing part: the house ad popup and its manager, the screenshot camera's target, the ending's share and
// replay buttons, and the side panels' kill counts.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// A killer's index becomes its slot's slotID, so "Bullet" is 0 and "Any" is 9. Reordering this
	/// list renumbers the slots.
	/// </summary>
	static readonly string[] Killers = { "Bullet", "Laser", "Dinosaur", "Dandelion", "GiantHand", "Octopus", "OperaHouse", "PunkBoy", "EyeBall", "Any" };

	static partial void AdsAndSharing(GameObject managers, GameObject root)
	{
		var houseAds = Go("HouseAds", root).AddComponent<HouseAdsManager>();
		// The popup starts inactive and gets the manager back-reference directly.
		var popup = Child<UIHouseAd>(houseAds.gameObject, "HouseAd", false);
		popup.houseAdsManager = houseAds;
		Button(popup.gameObject, "YesButton", popup, "OnYesButtonClick", "Yes");
		popup.noButtonGO = Button(popup.gameObject, "NoButton", popup, "OnNoButtonClick", "No");
		Set(houseAds, "_uiHouseAd", popup);

		// The texture is square, Screen.width on both sides: a 1080-pixel-wide screen gives
		// 1080×1080 with a 24-bit depth buffer. GameObject.Find sees only active objects.
		GameObject.Find("ScreenshotCamera").GetComponent<Camera>().targetTexture = new RenderTexture(Screen.width, Screen.width, 24);

		// Transform.Find looks only at root's direct children by name, so SingleEnding and, below,
		// SidePanels must already be built.
		var ending = root.transform.Find("SingleEnding").GetComponent<UISingleEnding>();
		var buttons = ending.transform.Find("Buttons").gameObject;
		Set(ending, "_shareButtonGO", Button(buttons, "ShareButton", ending, "OnShareClick", "Share"));
		var replay = Go("ReplayButtons", buttons);
		Set(ending, "_replayButtonsHolderGO", replay);
		Set(ending, "_enableReplayButtonGO", Button(replay, "EnableReplayButton", ending, "OnEnableReplayClick", "Enable replay"));
		var recorded = Go("Replay", replay);
		// _showReplayButtonGO holds the "Replay" holder, so its three buttons show and hide
		// together.
		Set(ending, "_showReplayButtonGO", recorded);
		Button(recorded, "ShowReplayButton", ending, "OnShowReplayClick", "Replay");
		Button(recorded, "ShareReplayButton", ending, "OnShareReplayClick", "Share replay");
		Button(recorded, "DisableReplayButton", ending, "OnDisableReplayClick", "Disable replay");

		var side = root.transform.Find("SidePanels").GetComponent<UISidePanels>();
		var stats = Go("Stats", side.gameObject);
		for (int id = 0; id < Killers.Length; id++)
		{
			var slot = Child<UIStatsItemSlot>(stats, Killers[id]);
			slot.slotID = id;
			Set(slot, "_myLabel", Label(slot.gameObject, "Count", Killers[id] + ": "));
			side.statSlots.Add(slot);
		}
	}
}
