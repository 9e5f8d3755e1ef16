// The worlds screen and the claw machine of the main scene, and the host's part of the claw's grip.
using System.Linq;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static partial void WorldsAndClaw(GameObject root)
	{
		Expansions(root);
		ClawMachine(root);
	}

	static void Expansions(GameObject root)
	{
		var ui = Go("Expansions", root).AddComponent<UIExpansions>();
		var go = ui.gameObject;
		ui.worldTagLocalize = Label(go, "WorldTag").gameObject.AddComponent<I2.Loc.Localize>();
		ui.uiWorldInfos = Enumerable.Range(0, (int)World._LastDoNotUse).Select(w =>
		{
			var info = Go(((World)w).ToString(), go, false).AddComponent<UIWorldInfo>();
			info.world = (World)w;
			var props = Button(info.gameObject, "PropsButton", info, "OnTogglePropsClick", "Props");
			Set(info, "_propsToggleIconGO", Label(props, "On", "ON").gameObject);
			return info;
		}).ToArray();
		ui.difficultyStarGOs = Enumerable.Range(1, 5).Select(i => Label(go, "Star" + i, "*").gameObject).ToArray();
		Button(go, "PrevButton", ui, "OnPrevWorldClick", "<");
		Button(go, "NextButton", ui, "OnNextWorldClick", ">");
		ui.goBtnGO = Button(go, "GoButton", ui, "EnterWorld", "Go");
		ui.lockedPageGO = Go("LockedPage", go);
		ui.coinsPriceLabel = Label(Button(ui.lockedPageGO, "CoinUnlockButton", ui, "OnCoinUnlockClick"), "Price");
		ui.iapPriceLabel = Label(Button(ui.lockedPageGO, "IAPUnlockButton", ui, "OnIAPUnlockClick"), "Price");
		Set(ui, "_infoButtonGO", Button(go, "InfoButton", ui, "OnShowInfoClick", "?"));
		var info = Go("InfoPanel", go);
		Set(ui, "_infoPanelGO", info);
		Button(info, "CloseButton", ui, "OnHideInfoClick", "Close");
		Button(go, "BackButton", ui, "OnHideClick", "Back");
	}

	static void ClawMachine(GameObject root)
	{
		var ui = Go("ClawMachine", root).AddComponent<UIClawMachine>();
		var go = ui.gameObject;
		Set(ui, "_timerLabel", Label(go, "Timer"));
		var claw = Button(go, "ClawButton", ui, "OnClawClick");
		Set(ui, "_buttonLabel", Label(claw, "Label"));
		Set(ui, "_buttonAnim", claw.AddComponent<Animation>());
		var restock = Button(go, "NewPrizesButton", ui, "OnResetPrizesClick", "New prizes");
		Set(ui, "_newPrizesLabel", Label(restock, "Price"));
		Set(ui, "_resetPrizeButtonAnim", restock.AddComponent<Animation>());
		Set(ui, "_hideButtonGO", Button(go, "BackButton", ui, "OnHideClick", "Back"));
		Set(ui, "_infoButtonGO", Button(go, "InfoButton", ui, "OnShowInfoClick", "?"));
		var info = Go("InfoPanel", go);
		Set(ui, "_infoPanelGO", info);
		Label(info, "Text", "Grab a prize: a limited edition ship, a survival ticket or coins.");
		Button(info, "CloseButton", ui, "OnHideInfoClick", "Close");
		var lights = Go("Lights", go);
		Set(ui, "_lightsAnim", lights.AddComponent<Animation>());
		lights.AddComponent<AudioPlay>().sounds = Enumerable.Range(0, 4).Select(i => Child<AudioSource>(lights, "Sound" + i)).ToArray();

		// The machine's inside is laid out in pixels under the UI root's scale, as NGUI sizes it for a 1280 pixel high screen,
		// away from the play field's colliders (the UI's own camera and layer keep them apart in the scene).
		var machine = Go("Machine", go);
		machine.transform.localPosition = new Vector3(0, 100, 0);
		machine.transform.localScale = Vector3.one * (2f / 1280f);
		var hanger = Go("Hanger", machine);
		hanger.transform.localPosition = new Vector3(200, 100, 0);
		Set(ui, "_hoverAnim", hanger.AddComponent<Animation>());
		var grab = Go("Claw", hanger);
		grab.transform.localPosition = new Vector3(0, -80, 0);
		// The grab clip: the claw closes on what is below it at 1 s, is back up at 3 s and opens over the gift box at 4 s.
		var clip = Clip(grab, "grab", 4f, true);
		foreach (var (time, function) in new[] { (0f, "ResetClaw"), (0f, "LuckEnforcer"), (1f, "Grip"), (1f, "UnluckyEnforcer"), (3f, "GoToReleasePosition"), (4f, "Release") })
			clip.AddEvent(new AnimationEvent { time = time, functionName = function });
		var grabAnim = grab.GetComponent<Animation>();
		grabAnim.playAutomatically = false;
		Set(ui, "_grabAnim", grabAnim);
		var helper = grab.AddComponent<ClawHelper>();
		helper.luckBox = Box(grab, "LuckBox", new Vector3(30, -20, 0), 10);
		helper.luckBox.enabled = false;
		helper.superUnluckyBox = Box(grab, "FingerR", new Vector3(45, -30, 0), 10);
		helper.superUnluckyBoxL = Box(grab, "FingerL", new Vector3(-45, -30, 0), 10);
		var gift = Box(machine, "GiftPickUp", new Vector3(20, -200, 0), 120);
		gift.isTrigger = true;
		gift.gameObject.AddComponent<GiftPickUp>();
		gift.gameObject.AddComponent<UIButton>();
		grab.AddComponent<ClawGrip>().giftBox = gift.transform;

		var prizes = Go("Prizes", machine);
		prizes.AddComponent<ClawRewardManager>();
		for (int i = 0; i < 6; i++)
		{
			var prize = Box(prizes, "Prize" + i, new Vector3(200, -60 - 110 * i, 0), 100);
			prize.gameObject.AddComponent<Rigidbody2D>();
			prize.gameObject.AddComponent<UILabel>();
		}
	}

	static BoxCollider2D Box(GameObject parent, string name, Vector3 position, float size)
	{
		var box = Child<BoxCollider2D>(parent, name);
		box.transform.localPosition = position;
		box.size = Vector2.one * size;
		return box;
	}
}

/// <summary>
/// The host's part of the claw's physics, at the grab clip's events: the prize between the claw's fingers
/// when they close falls into the gift box when they open there, unless a finger has loosened on the way.
/// </summary>
public class ClawGrip : MonoBehaviour
{
	public Transform giftBox;
	Collider2D _gripped;

	ClawHelper claw { get { return GetComponent<ClawHelper>(); } }

	void Grip()
	{
		_gripped = Physics2D.OverlapCircleAll(claw.luckBox.transform.position, 0.1f).FirstOrDefault(c => c.attachedRigidbody != null);
	}

	void Release()
	{
		if (_gripped != null && claw.superUnluckyBox.enabled && claw.superUnluckyBoxL.enabled) _gripped.transform.position = giftBox.position;
		_gripped = null;
	}
}
