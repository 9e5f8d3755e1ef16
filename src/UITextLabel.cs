/*
 * Shows localized text on a UILabel by activating this object and hides it by deactivating. It can
 * also show text for a set time through a coroutine. The static instance is set in Awake, and
 * subclasses override Awake to set their own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITextLabel : MonoBehaviour {
    public static UITextLabel instance;
    public UILabel myLabel;

    /// <summary>
    /// Holds the running timed coroutine so that a newer call can stop it before starting its own.
    /// </summary>
    public IEnumerator setTextCoroutine;

    protected virtual void Awake()
    {
        instance = this;
    }

    public static void Set(string text)
    {
        if(instance != null)
        {
            instance.SetText(text);
        }
    }

    public void SetText(string s)
    {
        gameObject.SetActive(true);
        myLabel.text = StringHelper.Localize(s);
    }

    public static void Hide()
    {
        if (instance != null)
        {
            instance.HideText();
        }
    }

	public void HideText()
    {
        gameObject.SetActive(false);
    }

    public static void SetDuration(string text, float duration)
    {
        if ( instance != null )
        {
            instance.SetTextDuration(text, duration);
        }
    }

    public void SetTextDuration(string text, float seconds)
    {
        if (!gameObject.activeSelf)
        {
            // Activated first because Unity cannot start a coroutine on an inactive object.
            gameObject.SetActive(true);
        }
        
        if (setTextCoroutine != null)
        {
            // For example, with SetTextDuration("A", 3) at 0 s and ("B", 3) at 1 s, A's timer is
            // stopped and B hides at 4 s instead of at 3 s.
            StopCoroutine(setTextCoroutine);
        }

        setTextCoroutine = SetTextDurationCoroutine(text, seconds);

        StartCoroutine(setTextCoroutine);
    }

	IEnumerator SetTextDurationCoroutine(string text, float seconds)
    {
        SetText(text);
        yield return new WaitForSeconds(seconds);
        HideText();
    }
}
