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
		foreach (var button in new[] { "MainMenu/Buttons/3ShipShopButton", "MainMenu/Buttons/5ClawMachineButton", "ClawMachine/ClawButton" })
			root.transform.Find(button).gameObject.AddComponent<Collider>();
	}
}
