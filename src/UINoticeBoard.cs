/*
 * A notice box with a localized message and an optional action that runs when it is dismissed.
 * Awake stores the instance, centers the box and hides it. Show has no null check, so it needs
 * Awake to have run.
 */
using UnityEngine;
using UnityEngine.Events;

public class UINoticeBoard : MonoBehaviour {
	private static UINoticeBoard _instance;

	public UILabel textLabel;

	static UnityAction onConfirmAction;
	void Awake(){
		_instance = this;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public static bool isShown{
		get{
			if(_instance == null)
				return false;
			return _instance.gameObject.activeSelf;
		}
	}

	public static void Show(string txt, UnityAction thisConfirmAction = null)
	{
		_instance.gameObject.SetActive(true);
		_instance.textLabel.text = StringHelper.Localize(txt);
		// Each Show replaces any earlier action. With null, Hide only closes the box.
		onConfirmAction = thisConfirmAction;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		if(onConfirmAction != null)
			onConfirmAction.Invoke();
	}
}
