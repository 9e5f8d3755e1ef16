/*
 * Same static wrapper as the other label subclasses, bound to its own instance. Its Awake skips
 * the base, so UITextLabel's static calls never reach this object.
 */
using UnityEngine;

public class UITopText : UITextLabel {
    public static UITopText instance;

    protected override void Awake()
    {
        instance = this;
    }

    public static void Set(string text)
    {
        if (instance != null)
        {
            instance.SetText(text);
        }
    }

    public static void Hide()
    {
        if (instance != null)
        {
            instance.HideText();
        }
    }

    public static void SetDuration(string text, float seconds)
    {
        if (instance != null)
        {
            instance.SetTextDuration(text, seconds);
        }
    }
}
