// What the scene files would hold: helpers the scene builders use to make objects, set inspector values and wire buttons.
using System;
using System.Reflection;
using UnityEngine;

public static class Build
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static GameObject Go(string name, GameObject parent, bool active = true) { return Go(name, parent == null ? null : parent.transform, active); }

	/// <summary>A child object carrying one component.</summary>
	public static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	/// <summary>Sets an inspector value (a public or [SerializeField] field, or a property).</summary>
	public static T Set<T>(T target, string member, object value) where T : class
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(member, Flags | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return target; }
			var p = t.GetProperty(member, Flags | BindingFlags.DeclaredOnly);
			if (p != null && p.CanWrite) { p.SetValue(target, value); return target; }
		}
		throw new MissingMemberException(target.GetType().Name, member);
	}

	public static object Get(object target, string member)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(member, Flags | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingMemberException(target.GetType().Name, member);
	}

	/// <summary>An NGUI button whose click calls target.method, with an optional caption label.</summary>
	public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method, string caption = null, bool active = true)
	{
		var go = Go(name, parent, active);
		var button = go.AddComponent<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		if (caption != null) Child<UILabel>(go, "Label").text = caption;
		return go;
	}

	/// <summary>A label child with a text, as a scene's static caption would be.</summary>
	public static UILabel Label(GameObject parent, string name, string text = "", bool active = true)
	{
		var label = Child<UILabel>(parent, name, active);
		label.text = text;
		return label;
	}

	/// <summary>A uGUI panel (its rect).</summary>
	public static RectTransform UiPanel(GameObject parent, string name, bool active)
	{
		return Go(name, parent, active).AddComponent<RectTransform>();
	}

	/// <summary>A uGUI text child.</summary>
	public static UnityEngine.UI.Text UiText(GameObject parent, string name, string text = "")
	{
		var label = Child<UnityEngine.UI.Text>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>A uGUI button whose click calls the action, with a caption.</summary>
	public static UnityEngine.UI.Button UiButton(GameObject parent, string name, UnityEngine.Events.UnityAction click, string caption)
	{
		var button = Child<UnityEngine.UI.Button>(parent, name);
		if (click != null) button.onClick.AddListener(click);
		UiText(button.gameObject, "Text", caption);
		return button;
	}
}
