/*
 * A UITextLabel with its own static instance, so these static calls reach this label. Its Awake
 * does not call the base, so UITextLabel.instance is not pointed at this object.
 */
using UnityEngine;

public class UIMiddleText : UITextLabel {

    public static UIMiddleText instance;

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
        if(instance != null)
        {
            instance.SetTextDuration(text, seconds);
        }
    }
}
