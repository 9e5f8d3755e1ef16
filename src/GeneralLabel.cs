using UnityEngine;

/// <summary>
/// The info line of the online scenes (round results, countdowns, disconnects). A warning shows in
/// red.
/// </summary>
public class GeneralLabel : MonoBehaviour
{
	const string HEX_RED = "[d02525]{0}[-]";

	static GeneralLabel _instance;

	public UILabel label;

	void Awake()
	{
		_instance = this;
	}

	public static void SetInfo(string info, bool isWarning)
	{
		if (_instance == null) return;
		_instance.gameObject.SetActive(true);
		_instance.label.text = isWarning ? string.Format(HEX_RED, info) : info;
	}

	public static void HideText()
	{
		if (_instance == null) return;
		_instance.gameObject.SetActive(false);
	}
}
