// Stand-in for UnityEngine.PlayerPrefs and Resources: prefs kept in a file under persistentDataPath; resources from the output's Resources folder or registered by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static readonly object gate = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Reload() { lock (gate) values = null; }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					string file = FilePath;
					values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			lock (gate)
			{
				Values[key] = JsonSerializer.SerializeToElement(value);
				// Each change is written to disk at once, unlike Unity, which writes on Save or on
				// quitting.
				Save();
			}
		}

		static bool TryGet(string key, out JsonElement value)
		{
			lock (gate) return Values.TryGetValue(key, out value);
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement v;
			return TryGet(key, out v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			JsonElement v;
			return TryGet(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement v;
			return TryGet(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { JsonElement v; return TryGet(key, out v); }
		public static void DeleteKey(string key) { lock (gate) { Values.Remove(key); Save(); } }
		public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

		public static void Save()
		{
			lock (gate)
			{
				if (values == null) return;
				string file = FilePath, temp = file + ".tmp";
				File.WriteAllText(temp, JsonSerializer.Serialize(values));
				File.Move(temp, file, true);
			}
		}
	}

	public static class Resources
	{
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>A prefab or asset the host registered, else a file under Resources/ (any extension) as a TextAsset.</summary>
		public static Object Load(string path)
		{
			var registered = Engine.FindResource(path);
			if (registered != null) return registered;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
				?? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == name);
			if (file == null) return null;
			var asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = name;
			return asset;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>Art that is not here (a sprite, texture, sound, material) loads as a blank placeholder.</summary>
		public static Object Load(string path, Type type)
		{
			var o = Load(path);
			if (o != null && type.IsInstanceOfType(o)) return o;
			// For these types a missing asset gives a blank object rather than the null Unity's
			// Resources.Load gives.
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material))
			{
				var blank = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
				blank.name = Path.GetFileName(path);
				if (blank is Sprite sprite) sprite.texture.name = blank.name;
				return blank;
			}
			return null;
		}
		/// <summary>
		/// Finishes at once and unloads nothing, unlike Unity.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}
}
