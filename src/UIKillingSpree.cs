/*
 * Shows a localized kill-streak title, with its animation, for a given kill count.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIKillingSpree : MonoBehaviour {

	private static UIKillingSpree _instance;

	private UILabel _label;
	private Animation _anim;

	private static string[] TITLE_KILLING_SPREE = { "First Blood", string.Empty, "Killing Spree" , "Dominating", "Mega Kill", "Unstoppable", "Wicked Sick", "Monster Kill", "Godlike", "Beyond Godlike" };

	void Awake() {
		_instance = this;
		_label = GetComponent<UILabel>();
		_anim = GetComponent<Animation>();
		_label.enabled = false;
	}

	public static void Set(int kills) {
		// kills must be at least 1. A count of 1 gives "First Blood", 2 maps to the empty entry
		// and shows nothing, and 10 or more give the last title.
		string titleString = kills > TITLE_KILLING_SPREE.Length ? TITLE_KILLING_SPREE[TITLE_KILLING_SPREE.Length - 1] : TITLE_KILLING_SPREE[kills - 1];

		if (!string.IsNullOrEmpty(titleString)) {
			_instance._label.text = StringHelper.Localize(titleString);
			_instance._anim.Play();
		}
	}

}
