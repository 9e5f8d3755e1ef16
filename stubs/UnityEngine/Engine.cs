// Stand-in for the Unity player loop: the live objects, message order, the frame step, scenes, prefabs and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>The host's side of the engine stand-in: what the start (play/) and the tests drive.</summary>
	public static class Engine
	{
		internal class PendingInvoke { public string method; public float time; public float repeat; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> mainThreadQueue = new List<Action>();
		static string pendingScene;

		internal static bool buildingAsset;
		internal static bool loading;
		internal static bool inFrame;
		internal static int lastSceneObjectIndex;

		/// <summary>Seconds of game time each frame advances.</summary>
		public static float frameStep = 0.02f;
		public static string currentScene { get; private set; } = "";
		public static int currentSceneIndex { get; private set; }
		public static readonly List<string> sceneOrder = new List<string>();
		/// <summary>Exceptions thrown by the game's scripts (Unity logs them and goes on).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Set when the game quits; a test that goes on in the same launch clears it.</summary>
		public static bool quitRequested { get; set; }
		public static event Action<string> sceneLoaded;

		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToList(); }
		public static IEnumerable<GameObject> Roots() { return LiveObjects().Where(g => g.transform.parent == null); }

		// ---------- registration by the host ----------
		public static void RegisterScene(string name, Action build)
		{
			sceneBuilders[name] = build;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}

		/// <summary>Builds a prefab (an asset: not in the scene, never updated) and registers it for Resources.Load.</summary>
		public static GameObject Prefab(string resourcePath, Action<GameObject> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try
			{
				string name = resourcePath.Substring(resourcePath.LastIndexOf('/') + 1);
				var go = new GameObject(name);
				build?.Invoke(go);
				foreach (var t in go.GetComponentsInChildren<Component>(true)) Serialization.FillPlaceholders(t);
				if (resourcePath != null) resources[resourcePath] = go;
				return go;
			}
			finally { buildingAsset = was; }
		}
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object FindResource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }
		/// <summary>A registered prefab by its name (Network.Instantiate names prefabs this way between peers).</summary>
		internal static GameObject FindPrefab(string name) { return resources.Values.OfType<GameObject>().FirstOrDefault(g => g.name == name); }

		/// <summary>Called at the start of every frame on the frame loop's thread (the network stand-ins deliver what arrived here).</summary>
		public static event Action frameStarted;

		/// <summary>Runs an action on the frame loop's thread at the start of the next frame.</summary>
		public static void RunOnMainThread(Action action) { lock (mainThreadQueue) mainThreadQueue.Add(action); }

		// ---------- scenes ----------
		public static void LoadScene(string name)
		{
			if (inFrame) pendingScene = name;
			else DoLoadScene(name);
		}

		static void DoLoadScene(string name)
		{
			Action build;
			if (!sceneBuilders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var root in Roots().ToList())
				if (!root.dontDestroyOnLoad) DestroyNow(root);
			objects.RemoveAll(g => g.destroyed);
			currentScene = name;
			currentSceneIndex = sceneOrder.IndexOf(name);
			Time.levelLoadTime = Time.time;
			int first = objects.Count;
			loading = true;
			try { Guard(build); }
			finally { loading = false; }
			var created = objects.Skip(first).ToList();
			foreach (var go in created)
				foreach (var c in go.components.ToArray()) Serialization.FillPlaceholders(c);
			created = objects.Skip(first).ToList();
			foreach (var go in created)
				if (!go.destroyed && go.activeInHierarchy) Awaken(go, false);
			sceneLoaded?.Invoke(name);
		}

		// ---------- life cycle ----------
		internal static void ComponentAdded(Component c)
		{
			var go = c.gameObject;
			if (loading || go.isAsset || !(c is MonoBehaviour mb)) return;
			if (go.activeInHierarchy) WakeBehaviour(mb);
		}

		static void WakeBehaviour(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enableSent = true;
				Messages.Call(mb, "OnEnable", null);
			}
		}

		static void Awaken(GameObject go, bool recurse)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) WakeBehaviour(mb);
				else if (c is Animation a && go.activeInHierarchy) a.Activated();
			if (recurse)
				foreach (var child in go.transform.children.ToArray())
					if (child.gameObject.activeInHierarchy) Awaken(child.gameObject, true);
		}

		static void Sleep(GameObject go)
		{
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Sleep(child.gameObject);
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (mb.enableSent)
				{
					mb.enableSent = false;
					Messages.Call(mb, "OnDisable", null);
				}
				foreach (var co in mb.coroutines.ToArray()) co.Stop();
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (loading || go.isAsset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Awaken(go, true);
			else Sleep(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || loading || b.gameObject == null || b.gameObject.isAsset) return;
			if (!mb.gameObject.activeInHierarchy || !mb.awoken) return;
			if (mb.enabled && !mb.enableSent)
			{
				mb.enableSent = true;
				Messages.Call(mb, "OnEnable", null);
			}
			else if (!mb.enabled && mb.enableSent)
			{
				mb.enableSent = false;
				Messages.Call(mb, "OnDisable", null);
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (delay <= 0f && !inFrame) { DestroyNow(obj); return; }
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy && !go.isAsset && !loading) Sleep(go);
				DestroyTree(go);
				go.transform.DetachChildrenForDestroy();
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				// Destroying a Transform destroys its whole object in this stub; Unity refuses
				// instead, logging an error and leaving the Transform in place.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb)
				{
					if (mb.enableSent) { mb.enableSent = false; Messages.Call(mb, "OnDisable", null); }
					foreach (var co in mb.coroutines.ToArray()) co.Stop();
					if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					foreach (var co in mb.coroutines.ToArray()) co.Stop();
					mb.invokes.Clear();
					if (mb.awoken && !go.isAsset) Messages.Call(mb, "OnDestroy", null);
				}
			}
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
		}

		// ---------- Instantiate ----------
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return Serialization.CloneAsset(original);
			var map = new Dictionary<Object, Object>();
			bool was = buildingAsset;
			buildingAsset = false;
			GameObject root;
			try { root = CloneTree(srcGo, map); }
			finally { buildingAsset = was; }
			root.name = srcGo.name + "(Clone)";
			root.prefab = srcGo.isAsset ? srcGo : srcGo.prefab;
			foreach (var pair in map)
				if (pair.Key is Component sc) Serialization.CopyFields(sc, (Component)pair.Value, map);
			if (position.HasValue)
			{
				root.transform.SetParent(parent, false);
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			else if (parent != null) root.transform.SetParent(parent, worldSpace);
			if (!loading && root.activeInHierarchy) Awaken(root, true);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
		{
			mb.invokes.Add(new PendingInvoke { method = method, time = Time.time + delay, repeat = repeat });
		}

		// ---------- the frame ----------
		static float fixedAccumulator;

		static List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components)
					if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) list.Add(mb);
			}
			return list;
		}

		static void ForEachActive(string message)
		{
			foreach (var mb in ActiveBehaviours())
				if (mb.isActiveAndEnabled && !mb.destroyed && Messages.Has(mb, message)) Messages.Call(mb, message, null);
		}

		/// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines, Invoke, LateUpdate, end of frame.</summary>
		public static void Step()
		{
			List<Action> queued;
			lock (mainThreadQueue) { queued = mainThreadQueue.ToList(); mainThreadQueue.Clear(); }
			inFrame = true;
			try
			{
				foreach (var a in queued) Guard(a);
				// Game time moves by the fixed frameStep each frame, unlike Unity, whose frame
				// time follows the real clock.
				Time.Advance(frameStep);
				if (frameStarted != null) Guard(frameStarted);
				RunStarts();
				fixedAccumulator += frameStep * Time.timeScale;
				while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0f)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.inFixedStep = true;
					ForEachActive("FixedUpdate");
					Physics2D.Step(Time.fixedDeltaTime);
					Time.inFixedStep = false;
					ResumeCoroutines(Coroutine.Phase.Fixed);
				}
				ForEachActive("Update");
				ResumeCoroutines(Coroutine.Phase.Update);
				Animation.SampleAll();
				RunInvokes();
				ForEachActive("LateUpdate");
				ResumeCoroutines(Coroutine.Phase.EndOfFrame);
				Input.EndFrame();
				ProcessDestroys();
			}
			finally { inFrame = false; }
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				DoLoadScene(name);
			}
		}

		/// <summary>Runs frames until the given seconds of game time have passed.</summary>
		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - 1e-4f && !quitRequested) Step();
		}

		/// <summary>Runs frames until the condition holds or the seconds run out; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end || quitRequested) return false;
				Step();
			}
			return true;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 4; pass++)
			{
				var pending = ActiveBehaviours().Where(mb => !mb.started).ToList();
				if (pending.Count == 0) return;
				foreach (var mb in pending)
				{
					if (mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					Messages.Call(mb, "Start", null);
				}
			}
		}

		static void ResumeCoroutines(Coroutine.Phase phase)
		{
			foreach (var go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.coroutines.Count == 0) continue;
					foreach (var co in mb.coroutines.ToArray())
						if (co.IsReady(phase)) co.MoveNext();
				}
			}
		}

		static void RunInvokes()
		{
			foreach (var go in objects.ToArray())
			{
				if (go.destroyed) continue;
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.invokes.Count == 0) continue;
					foreach (var inv in mb.invokes.ToArray())
					{
						if (Time.time < inv.time || !mb.invokes.Contains(inv) || mb.destroyed) continue;
						if (inv.repeat > 0f) inv.time += inv.repeat;
						else mb.invokes.Remove(inv);
						Messages.Call(mb, inv.method, null);
					}
				}
			}
		}

		static void ProcessDestroys()
		{
			var due = destroyQueue.Where(p => p.Value <= Time.time).ToList();
			foreach (var p in due)
			{
				destroyQueue.Remove(p);
				DestroyNow(p.Key);
			}
			objects.RemoveAll(g => g.destroyed);
		}

		/// <summary>Runs a script's code as the player loop runs a message: an exception is logged and kept, and the game goes on.</summary>
		public static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptions.Add(e);
			Debug.LogException(e);
		}

		/// <summary>What the stand-ins of outside services were asked to do, e.g. ("OpenURL", url); each is printed as it happens.</summary>
		public static readonly List<KeyValuePair<string, string>> records = new List<KeyValuePair<string, string>>();
		/// <summary>Prints the records as they come (the start); tests keep them quiet.</summary>
		public static bool printRecords = true;

		public static void Record(string service, string what)
		{
			lock (records) records.Add(new KeyValuePair<string, string>(service, what));
			if (printRecords) Console.WriteLine("[" + service + "] " + what);
		}

		/// <summary>
		/// Only OnApplicationQuit is sent and the flag set, so the objects stay alive; a Unity
		/// player that quits goes on to disable and destroy them, sending OnDisable and OnDestroy.
		/// </summary>
		internal static void Quit()
		{
			foreach (var go in LiveObjects())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnApplicationQuit", null);
			quitRequested = true;
		}

		/// <summary>Sends OnApplicationPause to every script, as a phone does when the app goes to the background and back.</summary>
		public static void Pause(bool paused)
		{
			foreach (var go in LiveObjects())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnApplicationPause", paused);
		}

		/// <summary>Destroys every object, the kept ones too, and forgets pending work (tests start from here).</summary>
		public static void Reset()
		{
			foreach (var root in Roots().ToList()) DestroyNow(root);
			objects.Clear();
			destroyQueue.Clear();
			lock (mainThreadQueue) mainThreadQueue.Clear();
			pendingScene = null;
			exceptions.Clear();
			quitRequested = false;
			lock (records) records.Clear();
			currentScene = "";
			Input.Clear();
		}
	}
}
