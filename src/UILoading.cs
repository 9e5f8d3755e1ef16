/*
 * Animates a localized loading label with one to three trailing dots, stepping every half second.
 */
using UnityEngine;

public class UILoading : MonoBehaviour {

	private UILabel _loadingLabel;

	private int _numDots = 1;

	void Awake() {
		_loadingLabel = GetComponent<UILabel>();

		// Invoked by name, so renaming UpdateText stops the animation.
		InvokeRepeating("UpdateText", 0.0f, 0.5f);
	}

	void UpdateText() {
		_loadingLabel.text = StringHelper.Localize("Loading") + new string('.', _numDots);
		_numDots++;
		if (_numDots > 3) {
			_numDots = 1;
		}
	}
}
