// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registered.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.currentScene, buildIndex = Engine.currentSceneIndex }; }
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(Engine.sceneOrder[sceneBuildIndex]); }
		/// <summary>
		/// The mode is ignored, so Additive replaces scenes like Single, unlike Unity, which keeps
		/// them.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
	}
}
