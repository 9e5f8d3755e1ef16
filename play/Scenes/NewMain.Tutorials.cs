// The main scene's part for tutorials, events and rewards: the notice board's confirm button and the colliders the
// tutorials' click steps need on the main-menu buttons they point at.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static partial void TutorialsAndEvents(GameObject managers, GameObject root)
	{
		var notice = root.transform.Find("NoticeBoard").GetComponent<UINoticeBoard>();
		Button(notice.gameObject, "ConfirmButton", notice, "Hide", "OK");
		foreach (var button in new[] { "3ShipShopButton", "5ClawMachineButton" })
			root.transform.Find("MainMenu/Buttons/" + button).gameObject.AddComponent<Collider>();
	}
}
