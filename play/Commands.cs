// The typed input of the start: click, drag, release, key, set, wait, show, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Commands
{
	const string Help = "commands: click <path> | drag <x> <y> | release | key <KeyCode> | set <path> <value> | wait <seconds> | show | quit";

	/// <summary>Runs one typed line; returns the seconds of game time to wait before the next one.</summary>
	public static float Run(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return 0f;
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (verb)
		{
			// A tap's handler runs as the frame loop runs a message: what it throws is logged and the game goes on.
			case "click": Engine.Guard(() => Click(rest)); return 0f;
			case "drag":
				var xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.SetMouse(Number(xy[0]), Number(xy[1]), true);
				return 0f;
			case "release": Input.SetMouse(Input.mousePosition.x, Input.mousePosition.y, false); return 0f;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, true, out key)) Input.Tap(key);
				else Console.WriteLine("no such key: " + rest);
				return 0f;
			case "set": Engine.Guard(() => Set(rest)); return 0f;
			case "wait": return Number(rest);
			case "show": Console.Write(Show()); return 0f;
			case "quit": Application.Quit(); return 0f;
			default: Console.WriteLine(Help); return 0f;
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Finds an active object by its full path from a root ("UI Root/MainMenu/Play"), or by name; "Slot#2" is the second active sibling named "Slot", as `show` prints it.</summary>
	public static GameObject Find(string path)
	{
		if (!path.Contains("#")) return GameObject.Find(path.Contains("/") ? "/" + path.TrimStart('/') : path);
		Transform at = null;
		foreach (var part in path.Trim('/').Split('/'))
		{
			int hash = part.LastIndexOf('#'), n;
			if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out n)) { n = 1; hash = part.Length; }
			var level = at == null ? Engine.Roots().Select(g => g.transform) : at.Cast<Transform>();
			at = level.Where(t => t.gameObject.activeSelf && t.name == part.Substring(0, hash)).Skip(n - 1).FirstOrDefault();
			if (at == null) return null;
		}
		return at.gameObject.activeInHierarchy ? at.gameObject : null;
	}

	/// <summary>A tap: NGUI's OnClick message, and uGUI's pointer click.</summary>
	public static void Click(string path)
	{
		var go = Find(path);
		if (go == null) { Console.WriteLine("nothing active at " + path); return; }
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		foreach (var handler in go.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData());
	}

	/// <summary>What the player sets by dragging a slider, picking from a list or typing in a box.</summary>
	public static void Set(string rest)
	{
		int space = rest.LastIndexOf(' ');
		var go = space < 0 ? null : Find(rest.Substring(0, space));
		if (go == null) { Console.WriteLine("usage: set <path> <value> (the object must be active)"); return; }
		string value = rest.Substring(space + 1);
		var slider = go.GetComponent<UISlider>();
		var popup = go.GetComponent<UIPopupList>();
		var input = go.GetComponent<UIInput>();
		var field = go.GetComponent<UnityEngine.UI.InputField>();
		if (slider != null) slider.value = Number(value);
		else if (popup != null && popup.items.Contains(value.Replace('_', ' '))) popup.value = value.Replace('_', ' ');
		else if (popup != null) Console.WriteLine(value + " is not in the list: " + string.Join(", ", popup.items));
		else if (input != null) input.value = value;
		else if (field != null)
		{
			field.text = value;
			field.onEndEdit.Invoke(value);
		}
		else Console.WriteLine("nothing to set at " + rest.Substring(0, space));
	}

	/// <summary>The screen as text: each visible label with its text, sprites with their names, buttons, and what the play field draws at its screen pixel (and its turn, in degrees).</summary>
	public static string Show()
	{
		var text = new StringBuilder();
		foreach (var root in Engine.Roots())
			if (root.activeInHierarchy) Describe(root.transform, root.name, text);
		return text.ToString();
	}

	static void Describe(Transform tf, string path, StringBuilder text)
	{
		var label = tf.GetComponent<UILabel>();
		if (label != null && label.enabled && label.color.a > 0f && !string.IsNullOrEmpty(label.text))
			text.Append(path).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
		var sprite = tf.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled && sprite.color.a > 0f && !string.IsNullOrEmpty(sprite.spriteName))
			text.Append(path).Append(" [sprite ").Append(sprite.spriteName).Append("]\n");
		var texture = tf.GetComponent<UITexture>();
		if (texture != null && texture.enabled && texture.color.a > 0f && texture.mainTexture != null && !string.IsNullOrEmpty(texture.mainTexture.name))
			text.Append(path).Append(" [texture ").Append(texture.mainTexture.name).Append(texture.color.r + texture.color.g + texture.color.b > 0f ? "]\n" : ", dark]\n");
		var button = tf.GetComponent<UIButton>();
		if (button != null && button.enabled)
			text.Append(path).Append(button.isEnabled ? " (button)\n" : " (button, disabled)\n");
		var slider = tf.GetComponent<UISlider>();
		if (slider != null) text.Append(path).Append(" (slider ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(")\n");
		var ui = tf.GetComponent<UnityEngine.UI.Text>();
		if (ui != null && ui.enabled && !string.IsNullOrEmpty(ui.text)) text.Append(path).Append(": ").Append(ui.text).Append('\n');
		var input = tf.GetComponent<UnityEngine.UI.InputField>();
		if (input != null && !string.IsNullOrEmpty(input.text)) text.Append(path).Append(": ").Append(input.text).Append('\n');
		var uiButton = tf.GetComponent<UnityEngine.UI.Button>();
		if (uiButton != null && uiButton.enabled) text.Append(path).Append(uiButton.interactable ? " (button)\n" : " (button, disabled)\n");
		var drawn = tf.GetComponent<SpriteRenderer>();
		var camera = Camera.main;
		if (drawn != null && drawn.enabled && drawn.color.a > 0f && camera != null)
		{
			var at = camera.WorldToScreenPoint(tf.position);
			text.Append(path).Append(drawn.sprite != null && !string.IsNullOrEmpty(drawn.sprite.name) ? " [sprite " + drawn.sprite.name + " at " : " [at ")
				.Append(Mathf.RoundToInt(at.x)).Append(',').Append(Mathf.RoundToInt(at.y));
			int turned = Mathf.RoundToInt(tf.eulerAngles.z) % 360;
			text.Append(turned != 0 ? ", turned " + turned + "]\n" : "]\n");
		}
		var named = new System.Collections.Generic.Dictionary<string, int>();
		foreach (Transform child in tf)
			if (child.gameObject.activeSelf)
			{
				named[child.name] = named.TryGetValue(child.name, out var n) ? n + 1 : 1;
				Describe(child, path + "/" + child.name + (named[child.name] > 1 ? "#" + named[child.name] : ""), text);
			}
	}
}
