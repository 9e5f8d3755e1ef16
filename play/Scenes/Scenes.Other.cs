// The scenes besides the main one: "QuickOnlineGame" (the multiplayer menu's quick online game) is the main scene whose round starts by itself.
using UnityEngine;

public static partial class Scenes
{
	static partial void OtherScenes()
	{
		Engine.RegisterScene("QuickOnlineGame", () =>
		{
			NewMain();
			quickGame.autoStartGame = true;
		});
	}
}
