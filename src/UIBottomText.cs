/*
 * Static calls forward text, hide and timed-text requests to the single registered label, and do
 * nothing if no instance has woken yet.
 */
using UnityEngine;

public class UIBottomText : UITextLabel 
{
	public static UIBottomText instance;

	protected override void Awake()
	{
		instance = this;		//Do not call the base awake here
	}

	public static void Set(string text)
	{
		if (instance != null)
			instance.SetText(text);
	}

	public static void Hide()
	{
		if (instance != null)
			instance.HideText();
	}

	public static void SetDuration(string text, float seconds)
	{
		if (instance != null)
			instance.SetTextDuration(text, seconds);
	}
}
