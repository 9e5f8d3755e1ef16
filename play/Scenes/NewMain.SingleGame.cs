// The single game's part of the main scene: the round's manager, the hazard and coin generators, the play area's edges, background and
// screenshot camera, the intro, the ending with the side panels, the game-mode picker and the practice/party toggle.
using I2.Loc;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static QuickOnlineGameManager quickGame;

	static partial void SingleGame(GameObject managers, GameObject root)
	{
		quickGame = Go("QuickOnlineGameManager").AddComponent<QuickOnlineGameManager>();
		// The round's manager: its dedicated-server flag follows the build's serverBuild flag, and
		// autoStartGame is off, so the round waits to be started instead of starting on its own.
		Set(quickGame, "_useDevelopServer", false);
		quickGame.startDedicateServer = serverBuild;
		quickGame.autoStartGame = false;
		// Both prefabs come from GamePrefabs, so that must already have run; until then
		// planePrefab and qoGameManagerPrefab are null.
		quickGame.playerPrefab = planePrefab;
		quickGame.qoGameManagerPrefab = qoGameManagerPrefab;

		// The generator's default hazards and its active hazards start as the same bullet and
		// laser prefabs.
		var generator = Go("ObjectsGenerator").AddComponent<ObjectsGenerator>();
		Set(generator, "_defaultBullets", bulletPrefab.transform);
		Set(generator, "_defaultLaser", laserPrefab.transform);
		generator.activeBullets = bulletPrefab.transform;
		generator.activeLaser = laserPrefab.transform;
		var coins = Go("CoinsGenerator").AddComponent<CoinsGenerator>();
		coins.coinTF = coinPrefab.transform;
		coins.nightcoinTF = nightCoinPrefab.transform;

		// Just outside where hazards come in: bullets that leave the screen hit an edge and despawn.
		var edges = Go("Edges");
		// Points with x 0 are the top and bottom edges at y ±8.5, sized 16 by 2; the others are
		// the side edges at x ±6.5, sized 2 by 20. So the inner faces sit at y ±7.5 and x ±5.5,
		// and the 20-high side bars reach y ±10, past the top and bottom bars, which closes the
		// corners.
		foreach (var at in new[] { new Vector3(0f, 8.5f), new Vector3(0f, -8.5f), new Vector3(6.5f, 0f), new Vector3(-6.5f, 0f) })
		{
			var edge = Trigger<BoxCollider2D>(Go("Edge", edges));
			edge.size = at.x == 0f ? new Vector2(16f, 2f) : new Vector2(2f, 20f);
			edge.transform.localPosition = at;
		}
		Go("Background").AddComponent<BackgroundChanger>();
		var screenshot = Go("ScreenshotCamera");
		screenshot.AddComponent<Camera>();
		screenshot.AddComponent<ScreenshotCamera>();

		var intro = Go("Intro", root);
		intro.AddComponent<UIIntro>();
		// The intro's default clip lasts 2 s and calls AnimSetStartGame at its very end. With
		// playAutomatically off, the clip runs only when something plays it.
		Clip(intro, "Intro", 2f, true).AddEvent(new AnimationEvent { time = 2f, functionName = "AnimSetStartGame" });
		intro.GetComponent<Animation>().playAutomatically = false;

		var ending = Go("SingleEnding", root).AddComponent<UISingleEnding>();
		// Fields passed to Set by name must match the component's field names exactly.
		Set(ending, "_shareBoard", Child<UIShareBoard>(ending.gameObject, "ShareBoard"));
		Label(ending.gameObject, "HighScoreCaption", "Best");
		Set(ending, "_highScoreValueLabel", Label(ending.gameObject, "HighScore"));
		var world = Label(ending.gameObject, "World");
		Set(ending, "_currentWorldLoalize", world.gameObject.AddComponent<Localize>());
		var buttons = Go("Buttons", ending.gameObject);
		Set(ending, "_buttonsGrid", buttons.AddComponent<UIGrid>());
		Button(buttons, "RestartButton", ending, "OnRestartGame", "Restart");
		Set(ending, "_homeButtonGO", Button(buttons, "HomeButton", ending, "OnHomeClick", "Menu"));

		var side = Go("SidePanels", root).AddComponent<UISidePanels>();
		Set(side, "_highScoreLabel", Label(side.gameObject, "HighScore"));
		var slider = Child<UISlider>(side.gameObject, "ScoreSlider");
		slider.value = 0f;
		Set(side, "_scoreSlider", slider);
		Set(side, "_currentScoreLabel", Label(side.gameObject, "CurrentScore"));
		Set(side, "_killedByLabel", Label(side.gameObject, "KilledBy"));

		var mode = Go("GameMode", root).AddComponent<UIGameMode>();
		Button(mode.gameObject, "SingleButton", mode, "OnSingleModeClick", "Single");
		Button(mode.gameObject, "MultiButton", mode, "OnMultiModeClick", "Multi");
		Button(mode.gameObject, "MasterServerButton", mode, "OnMasterServerModeClick", "Custom rooms");

		// Relies on MainMenu having built MainMenu/Buttons under the same root; NewMain calls
		// MainMenu before SingleGame, and Find returns null otherwise.
		var menuButtons = root.transform.Find("MainMenu/Buttons").gameObject;
		// A UIGrid is added only if the row lacks one, so the row never ends up with two.
		if (menuButtons.GetComponent<UIGrid>() == null) menuButtons.AddComponent<UIGrid>();
		// The digit in front follows the numbering of the menu's buttons, which by name puts the
		// toggle between 1PlayButton and 3ShipShopButton.
		var toggle = Go("2PracticeModeToggle", menuButtons).AddComponent<UIPracticeModeToggle>();
		// The two labels are the toggle's two states, and each is stored as its GameObject.
		Set(toggle, "_practiceModeButtonGO", Label(toggle.gameObject, "Practice", "Practice").gameObject);
		Set(toggle, "_onlineModeButtonGO", Label(toggle.gameObject, "Party", "Party").gameObject);
	}
}
