// Stand-in for UnityEngine's art and media types (no renderer, no sound): Camera, renderers, Animation, Animator, AudioSource, ParticleSystem, Sprite, Texture2D, AudioClip, Material.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A fixed orthographic view centred on the camera: Camera.orthographicSize world units from the centre to the top edge.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 6.4f;
		public bool orthographic = true;
		public float fieldOfView = 60f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public RenderTexture targetTexture;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}
		public static Camera current { get { return main; } }

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			// Always maps as an unrotated orthographic camera, ignoring orthographic, fieldOfView
			// and rect, unlike Unity, which uses its projection and viewport.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public void Render() { }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public Material material = new Material();
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	[StandIn]
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 5f; public void Clear() { } }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }
		public void SetFloat(string property, float value) { }
		/// <summary>
		/// Only "_Color" is kept and SetFloat is ignored, unlike Unity, which stores any shader
		/// property.
		/// </summary>
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
	}

	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D(1, 1);
		public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
		/// <summary>
		/// Sprite.Create below ignores rect and pivot, and bounds assume 100 pixels per unit around
		/// a centred pivot, unlike Unity, which uses all three.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width / 100f, texture.height / 100f, 0f)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width = 2, m_Height = 2;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }

	/// <summary>Keeps its size and raw bytes; a blank image stands for the art that is not here.</summary>
	public class Texture2D : Texture
	{
		byte[] encoded;
		public Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			// Any 24 or more bytes succeed, and only a PNG header's size is read, unlike Unity,
			// which decodes PNG or JPG and fails on other data.
			if (data == null || data.Length < 24) return false;
			encoded = data;
			if (data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				m_Width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				m_Height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}
		public void ReadPixels(Rect source, int destX, int destY) { m_Width = (int)source.width; m_Height = (int)source.height; }
		public void Apply() { }
		public void Resize(int width, int height) { m_Width = width; m_Height = height; }
		/// <summary>
		/// Reading gives transparent black and writing is ignored, unlike Unity's pixel access.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.clear; }
		public void SetPixel(int x, int y, Color color) { }
		public byte[] EncodeToPNG() { return encoded ?? BlankPng(width, height); }
		/// <summary>
		/// Gives PNG bytes, not JPG as Unity does.
		/// </summary>
		public byte[] EncodeToJPG() { return EncodeToPNG(); }

		internal static void WriteBlankPng(string path, int width, int height) { File.WriteAllBytes(path, BlankPng(width, height)); }

		/// <summary>A valid PNG of the given size, all transparent.</summary>
		internal static byte[] BlankPng(int width, int height)
		{
			var raw = new MemoryStream();
			var row = new byte[1 + width * 4];
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			Big(header, 0, width); Big(header, 4, height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4]; Big(len, 0, data.Length);
			s.Write(len, 0, 4);
			var typed = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
			data.CopyTo(typed, 4);
			s.Write(typed, 0, typed.Length);
			var crc = new byte[4]; Big(crc, 0, (int)Crc32(typed));
			s.Write(crc, 0, 4);
		}
		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (var b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	[StandIn]
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute, loop, playOnAwake = true;
		float startedAt = float.NegativeInfinity;
		public bool isPlaying { get { return clip != null && (loop ? startedAt > float.NegativeInfinity : Time.time < startedAt + clip.length); } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = float.NegativeInfinity; }
		/// <summary>
		/// Pause and PlayOneShot do nothing here, so Pause leaves isPlaying as it was, unlike
		/// Unity.
		/// </summary>
		public void Pause() { }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationPlayMode { Stop, Queue, Mix }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public bool legacy = true;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		internal readonly List<KeyValuePair<string[], AnimationCurve>> curves = new List<KeyValuePair<string[], AnimationCurve>>();
		internal bool animates { get { return events.Count > 0 || curves.Count > 0; } }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
		/// <summary>Legacy clips animate a component's "m_Enabled" or the GameObject's "m_IsActive" here.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(new KeyValuePair<string[], AnimationCurve>(new[] { relativePath, type.AssemblyQualifiedName, propertyName }, curve));
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time < keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationState
	{
		internal float startedAt = float.NegativeInfinity;
		internal float sampled = -1f;
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float weight = 1f;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 1f; } }
		public float time
		{
			get { return startedAt == float.NegativeInfinity ? 0f : (Time.time - startedAt) * speed; }
			set { startedAt = Time.time - value / (speed == 0f ? 1f : speed); }
		}
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		internal bool playing
		{
			get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); }
		}
	}

	/// <summary>Legacy Animation: keeps which clip plays and for how long; nothing moves.</summary>
	[StandIn]
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public List<AnimationClip> clips = new List<AnimationClip>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					var c = clips.Find(x => x != null && x.name == name) ?? new AnimationClip { name = name };
					states[name] = s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
				}
				return s;
			}
		}
		public void AddClip(AnimationClip c, string newName) { c.name = newName; clips.Add(c); }
		public int GetClipCount() { return clips.Count; }
		public bool isPlaying { get { foreach (var s in states.Values) if (s.playing) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.playing; }
		public bool Play() { return Play(clip != null ? clip.name : "default"); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			// Every state stops whatever the mode, not just the same layer as Unity's
			// StopSameLayer does, and CrossFade below plays at once without blending.
			foreach (var other in states.Values) other.enabled = false;
			var s = this[name];
			s.enabled = true;
			s.time = 0f;
			s.sampled = -1f;
			return true;
		}
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name, AnimationPlayMode mode) { return Play(name); }
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (var s in states.Values) s.enabled = false; }
		public void Stop(string name) { AnimationState s; if (states.TryGetValue(name, out s)) s.enabled = false; }
		public void Rewind() { foreach (var s in states.Values) s.time = 0f; }
		public void Rewind(string name) { this[name].time = 0f; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }

		/// <summary>On activation the default clip plays by itself when it has keys or events (playAutomatically).</summary>
		internal void Activated()
		{
			if (playAutomatically && enabled && clip != null && clip.animates) Play();
		}

		/// <summary>After Update: the playing clips' curves are applied and the events passed since the last frame are sent.</summary>
		internal static void SampleAll()
		{
			foreach (var go in Engine.LiveObjects())
				foreach (var c in go.components.ToArray())
					if (c is Animation a && a.enabled && go.activeInHierarchy) a.Sample(go);
		}

		void Sample(GameObject go)
		{
			foreach (var s in states.Values.ToList())
			{
				if (!s.enabled || s.clip == null || !s.clip.animates) continue;
				bool loop = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong;
				// PingPong wraps like Loop instead of running backward as in Unity.
				float t = loop ? s.time % s.length : Mathf.Min(s.time, s.length);
				if (t == s.sampled) continue;
				float from = loop && t < s.sampled ? -1f : s.sampled;
				s.sampled = t;
				foreach (var curve in s.clip.curves) Apply(curve.Key, curve.Value.Evaluate(t) > 0.5f);
				foreach (var e in s.clip.events.ToList())
					if (e.time > from && e.time <= t && go.activeInHierarchy) go.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			}
		}

		void Apply(string[] binding, bool on)
		{
			var target = binding[0].Length == 0 ? transform : transform.Find(binding[0]);
			if (target == null) return;
			if (binding[2] == "m_IsActive") { target.gameObject.SetActive(on); return; }
			// A curve for any property other than m_IsActive switches a Behaviour or Renderer of
			// the bound type on or off, whatever the property's name, unlike Unity, which animates
			// the named property.
			var c = target.GetComponent(Type.GetType(binding[1]));
			if (c is Behaviour b) b.enabled = on;
			else if (c is Renderer r) r.enabled = on;
		}
	}

	[StandIn]
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool b && b; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
		/// <summary>
		/// No state machine runs: parameters are only stored, so a trigger stays set until
		/// ResetTrigger, unlike Unity, where a transition consumes it.
		/// </summary>
		public void Play(string stateName) { parameters["state"] = stateName; }
	}

	/// <summary>Keeps whether it plays and what it emitted; draws nothing.</summary>
	[StandIn]
	public class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
		}
		public struct MainModule
		{
			readonly ParticleSystem owner;
			internal MainModule(ParticleSystem owner) { this.owner = owner; }
			public MinMaxGradient startColor { get { return owner.startColor; } set { owner.startColor = value.color; } }
			public bool loop { get { return owner.loop; } set { owner.loop = value; } }
			public float duration { get { return owner.duration; } }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem owner;
			internal EmissionModule(ParticleSystem owner) { this.owner = owner; }
			public bool enabled { get { return owner.emissionEnabled; } set { owner.emissionEnabled = value; } }
		}

		public Color startColor = Color.white;
		public bool loop = true;
		public float duration = 1f;
		public bool playOnAwake = true;
		[SerializeField] internal bool emissionEnabled = true;
		bool playing;
		public int particleCount { get; private set; }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		/// <summary>
		/// Pause counts as stopped here, unlike Unity, where a paused system is neither playing nor
		/// stopped.
		/// </summary>
		public void Pause() { playing = false; }
		public void Clear() { particleCount = 0; }
		public void Clear(bool withChildren) { particleCount = 0; }
		/// <summary>
		/// Only the count grows and particles never die, unlike Unity, where they expire after
		/// their lifetime.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
		public void Simulate(float t) { }
	}
}
