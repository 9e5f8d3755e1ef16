// Stand-in for NGUI's input controls (UISlider, UIInput, UIPopupList): they keep their value; setting it runs onChange with `current` set.
using System.Collections.Generic;
using UnityEngine;

[StandIn]
public class UISlider : MonoBehaviour
{
	public static UISlider current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			var was = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = was;
		}
	}
}

[StandIn]
public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default }

	public static UIInput current;

	public KeyboardType keyboardType;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			var was = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = was;
		}
	}
}

/// <summary>A tap opens the list (one label per item under the popup); picking is setting value, which closes it.</summary>
[StandIn]
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem = "";
	protected List<UILabel> mLabelList = new List<UILabel>();

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			Close();
			var was = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = was;
		}
	}

	protected virtual void OnClick()
	{
		if (mLabelList.Count > 0)
		{
			Close();
			return;
		}
		foreach (var item in items)
		{
			var go = new GameObject(item);
			go.layer = gameObject.layer;
			go.transform.SetParent(transform, false);
			var label = go.AddComponent<UILabel>();
			label.text = item;
			mLabelList.Add(label);
		}
	}

	/// <summary>The list opens on a single tap.</summary>
	protected virtual void OnDoubleClick() { }

	protected virtual void OnSelect(bool isSelected)
	{
		if (!isSelected) Close();
	}

	/// <summary>Hovering only highlights an item; nothing is drawn here.</summary>
	protected virtual void OnItemHover(GameObject go, bool isOver) { }

	/// <summary>Pressing an item picks it, which closes the list.</summary>
	protected virtual void OnItemPress(GameObject go, bool isPressed)
	{
		if (isPressed) value = go.GetComponent<UILabel>().text;
	}

	void Close()
	{
		foreach (var label in mLabelList)
			if (label != null) Destroy(label.gameObject);
		mLabelList.Clear();
	}
}
