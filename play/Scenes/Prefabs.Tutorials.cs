// The tutorials' prefabs under Resources/Tutorials: the shared panel, the control tutorial and the later ones, one
// TutorialInstance per step (each enables the next) with its assistants and their inspector values.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Unity adds "(Clone)" to the name of an instantiated prefab, so paths built on this constant
	/// find the running control tutorial rather than the prefab asset.
	/// </summary>
	const string ControlRoot = "TutorialControl(Clone)";
	/// <summary>
	/// The path ends with a slash so that button paths can be appended directly.
	/// </summary>
	const string ShipShop = "UI Root/Shops/FlyerShop/Panel/";

	static partial void TutorialPrefabs()
	{
		// The fade plays by itself as soon as the prefab is instantiated.
		Engine.Prefab("Tutorials/BlackSplashFadeOut", go => go.AddComponent<Animation>().playAutomatically = true);
		Engine.Prefab("Tutorials/TutorialPanel", go =>
		{
			go.AddComponent<TutorialPanel>();
			var indicator = Go("Indicator", go);
			Child<UISprite>(indicator, "Hand").spriteName = "hand";
			Child<UILabel>(indicator, "Text");
		});
		// The returned prefab is kept so the move step can use it as its destination indicator.
		var destination = Engine.Prefab("Tutorials/TutorialDestination", go => Child<UISprite>(go, "Circle").spriteName = "circle");
		var swipe = Engine.Prefab("Tutorials/TutorialSwipeIndicator", go =>
		{
			Child<UISprite>(go, "Arrow").spriteName = "arrow";
			Child<UISprite>(go, "Hand").spriteName = "hand";
			Label(go, "Text", "Swipe up fast to dodge!");
		});
		var bullets = Engine.Prefab("Tutorials/TutorialBullets", go =>
		{
			// The three bullets are placed at x = -1, 0 and 1.
			for (int i = 0; i < 3; i++)
				Child<SpriteRenderer>(go, "Bullet" + i).transform.localPosition = new Vector3(i - 1, 0f, 0f);
		});

		Engine.Prefab("Tutorials/TutorialControl", go =>
		{
			// The plane starts 2 units below the tutorial's root, and the move step's target path
			// points at it.
			var plane = Go("Plane", go);
			plane.transform.localPosition = new Vector3(0f, -2f, 0f);
			plane.AddComponent<NetworkView>();
			plane.AddComponent<Rigidbody2D>();
			plane.AddComponent<Collider>();
			plane.AddComponent<PlayerController>();
			plane.AddComponent<MSOnlineController>();
			Child<SpriteRenderer>(plane, "ShipSprite");

			// Only the first step stays enabled; each later step is disabled by Step until the one
			// before it hands over.
			var welcome = Step(go, "1Welcome", null);
			Highlight(welcome, "Welcome aboard, pilot! Let's learn to fly.", 2f, false);

			var move = Step(go, "2MoveTo", welcome);
			var moveTo = move.gameObject.AddComponent<TutorialMoveTo>();
			// This step waits for a mouse click before it starts.
			moveTo.startTrigger = TutorialAssistant.Trigger.MouseClick;
			moveTo.destinationIndicatorGO = destination;
			moveTo.defaultParentPath = ControlRoot;
			moveTo.targetPath = ControlRoot + "/Plane";
			// The destination is at (1.5, 1.5) inside the clone, up and to the right of the plane.
			moveTo.destinationLocalPosition = new Vector3(1.5f, 1.5f, 0f);
			// A hide time of 0 is used here with the hand shown, while the welcome step hides
			// after 2 seconds without a hand.
			Highlight(move, "Drag your finger to fly the ship into the circle.", 0f, true);

			var swipeStep = Step(go, "3Swipe", move);
			var swipeAssistant = swipeStep.gameObject.AddComponent<TutorialSwipe>();
			swipeAssistant.tutorialSwipeIndicatorPrefab = swipe;
			swipeAssistant.defaultParentTFName = "UI Root";
			// The required angle is 90, paired with an arrow placed 100 above and text placed 200
			// above, matching the "swipe up" text.
			swipeAssistant.desiredSwipeAngle = 90f;
			swipeAssistant.swipeDistance = 200f;
			swipeAssistant.arrowLocation = new Vector3(0f, 100f, 0f);
			swipeAssistant.textLocation = new Vector3(0f, 200f, 0f);

			var dodge = Step(go, "4Dodge", swipeStep);
			var spawn = dodge.gameObject.AddComponent<TutorialGenerateObject>();
			spawn.objPrefab = bullets;
			spawn.defaultParentPath = ControlRoot;
			spawn.objLocalLocation = new Vector3(0f, 4f, 0f);
			// The bullets last 3 seconds, the same as the panel's hide time below.
			spawn.duration = 3f;
			Highlight(dodge, "Bullets! Keep your ship away from them.", 3f, false);

			var takeOff = Step(go, "5TakeOff", dodge);
			// This is the last step, so nothing is linked after it.
			Click(takeOff, ControlRoot + "/Plane", "Tap your ship to take off!");
		});

		Engine.Prefab("Tutorials/TutorialTokenRedeem", go =>
		{
			var open = Step(go, "1OpenShop", null);
			Click(open, "UI Root/MainMenu/Buttons/3ShipShopButton", "You have a ticket! Open the ship shop to redeem a ship with it.");
			var redeem = Step(go, "2Redeem", open);
			var click = Click(redeem, ShipShop + "Main/RedeemButton", "Pick a ship you don't own yet and tap Redeem to get it with your ticket!");
			// The check on the target's active state is turned off for Redeem, as it is for the
			// other in-shop and in-machine buttons below.
			click.checkActivatedOfTargetObj = false;
			// This tutorial sends its event when the logic is done, while the claw and combo
			// tutorials send theirs at logic start.
			click.eventKeyAtLogicDone = TutorialAssistant.TutorialEventKey.TOKEN_REDEEM_COMPLETED;
		});
		Engine.Prefab("Tutorials/TutorialClawMachine", go =>
		{
			var open = Step(go, "1OpenClaw", null);
			Click(open, "UI Root/MainMenu/Buttons/5ClawMachineButton", "Try your luck at the claw machine!");
			var play = Step(go, "2Play", open);
			Click(play, "UI Root/ClawMachine/ClawButton", "Tap the button to play.").checkActivatedOfTargetObj = false;
			var grab = Step(go, "3Grab", play);
			var click = Click(grab, "UI Root/ClawMachine/ClawButton", "Now tap Grab when the claw is over a prize!");
			// Step 3 clicks the same button as step 2, but only starts once the grab button is
			// ready.
			click.startTrigger = TutorialAssistant.Trigger.GrabBtnReady;
			click.eventKeyAtLogicStart = TutorialAssistant.TutorialEventKey.CLAW_MACHINE_COMPLETED;
			var prize = Step(go, "4Prize", grab);
			// The prize step waits for the gift picker to be ready and hides its panel after 3
			// seconds.
			Highlight(prize, "You won! Tap the gift box to collect your prize.", 3f, true).startTrigger = TutorialAssistant.Trigger.GiftPickerReady;
		});
		Engine.Prefab("Tutorials/TutorialComboUnlock", go =>
		{
			var open = Step(go, "1OpenShop", null);
			Click(open, "UI Root/MainMenu/Buttons/3ShipShopButton", "You can unlock a ship combo now! Open the ship shop.");
			var info = Step(go, "2Info", open);
			Click(info, ShipShop + "Main/InfoButton", "Pick the Paper Plane and tap Upgrade to see its combo.").checkActivatedOfTargetObj = false;
			var unlock = Step(go, "3Unlock", info);
			var click = Click(unlock, ShipShop + "InfoPage/UnlockButton", "Tap Unlock to power up your ships with the combo!");
			click.checkActivatedOfTargetObj = false;
			click.eventKeyAtLogicStart = TutorialAssistant.TutorialEventKey.COMBO_UNLOCK_COMPLETED;
		});
	}

	/// <summary>A step of a tutorial: its own TutorialInstance, enabled by the step before it.</summary>
	static TutorialInstance Step(GameObject tutorial, string name, TutorialInstance previous)
	{
		// The chain order comes from the previous argument, not from the order of the children.
		var step = Child<TutorialInstance>(tutorial, name);
		if (previous != null)
		{
			// Linking sets the previous step's nextTutorial and disables this step, so a null
			// previous leaves the step enabled as the start of the chain.
			previous.nextTutorial = step;
			step.enabled = false;
		}
		return step;
	}

	/// <summary>
	/// Each highlight uses a hand scale of one and puts its text 150 above its origin.
	/// </summary>
	static TutorialHighlight Highlight(TutorialInstance step, string text, float hideAfter, bool hand)
	{
		var highlight = step.gameObject.AddComponent<TutorialHighlight>();
		highlight.text = text;
		highlight.hidePanelAfter = hideAfter;
		highlight.isHandEnable = hand;
		highlight.handScale = Vector3.one;
		highlight.textLocation = new Vector3(0f, 150f, 0f);
		return highlight;
	}

	/// <summary>
	/// Click targets are full paths from the scene root, and each click's parentPath is "UI Root".
	/// </summary>
	static TutorialClick Click(TutorialInstance step, string target, string text)
	{
		var click = step.gameObject.AddComponent<TutorialClick>();
		click.targetPath = target;
		click.parentPath = "UI Root";
		click.text = text;
		click.textLocation = new Vector3(0f, 150f, 0f);
		return click;
	}
}
