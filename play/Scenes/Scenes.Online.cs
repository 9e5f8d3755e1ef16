// The online scenes' registrations and the assets they share with the main scene.
public static partial class Scenes
{
	static partial void OnlineScenes()
	{
		OnlinePrefabs();
	}
}
