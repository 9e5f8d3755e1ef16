/*
 * Drives one shared text input dialog through static methods. Toggle opens it with callbacks, a
 * character limit and a keyboard type, UpdateInput and UpdateTitle fill its labels, and callers
 * read inputValue. Every edit is cut to the limit and filtered before the change callback runs.
 * Confirm runs the confirm callback and then closes the dialog, and closing runs the hide
 * callback.
 */
using UnityEngine;

public class UIInputBox : MonoBehaviour {
	
	private static UIInputBox _instance;
	
	private static UnityEngine.Events.UnityAction _onChangeAction;
	private static UnityEngine.Events.UnityAction _onConfirmAction;
	private static UnityEngine.Events.UnityAction _onHideAction;
	
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _subtitleLabel;
	[SerializeField] private UILabel _textLabel;
	[SerializeField] private UIInput _textInput;
	[SerializeField] private GameObject _confirmButtonGO;

	/// <summary>
	/// Overwritten by each Toggle(true), whose own default is 6.
	/// </summary>
	private static int		_maxNumChars = 7;

	public static bool isShown {
		get {
			return _instance.gameObject.activeInHierarchy;
		}
	}
	
	public static string inputValue {
		get {
			return _instance._textInput.value;
		}
	}
	
	void Awake() {
		_instance = this;
		gameObject.SetActive(false);
		transform.localPosition = Vector3.zero;
	}

	public static void Toggle(bool isShown,
	                   UnityEngine.Events.UnityAction onChangeAction = null,
					   UnityEngine.Events.UnityAction onConfirmAction = null,
					   UnityEngine.Events.UnityAction onHideAction = null,
					   int allowedCharacters = 6,
					   UIInput.KeyboardType keyboardType = UIInput.KeyboardType.Default) {
		_instance.gameObject.SetActive(isShown);
		
		if (isShown) {
			_instance._textInput.keyboardType = keyboardType;
			_onChangeAction = onChangeAction;
			_onConfirmAction = onConfirmAction;
			_onHideAction = onHideAction;
			// The confirm button starts greyed out and unclickable; the caller enables it later
			// with ToggleConfirmButton.
			ToggleConfirmButton(false);
			_maxNumChars = allowedCharacters;
		} else {
			if (_onHideAction != null) {
				_onHideAction();
			}
			_onChangeAction = null;
			_onConfirmAction = null;
		}
	}
	
	public static void UpdateInput(string inputText, bool isInputSameAsLabel = true) {
		_instance._textLabel.text = inputText;
		// With isInputSameAsLabel false, the input starts empty while the label still shows
		// inputText.
		_instance._textInput.value = isInputSameAsLabel ? inputText : string.Empty;
	}
	
	public static void UpdateTitle(string title, string subtitle) {
		_instance._titleLabel.text = title;
		_instance._subtitleLabel.text = subtitle;
	}
	
	public static void ToggleConfirmButton(bool isEnabled = true) {
		// The button is kept active in every case; only its colour and collider switch, so it is
		// grey and unclickable when disabled.
		_instance._confirmButtonGO.SetActive(true);
		_instance._confirmButtonGO.GetComponent<UISprite>().color = isEnabled ? Color.white : Color.grey;
		_instance._confirmButtonGO.GetComponent<Collider>().enabled = isEnabled;
	}
	
	public void OnConfirmClick() {
		if (_onConfirmAction != null) {
			_onConfirmAction();
		}			
		Toggle(false);
	}
	
	public void OnHideClick() {	
		Toggle(false);
	}

	public void	OnInputChange() {
		if (_textInput.value.Length > 0) {
			string temp = _textInput.value;
					
			// Truncation happens before filtering. With a limit of 6, "ab-cdefg" first becomes
			// "ab-cde" and then "abcde", which is five characters.
			if (temp.Length > _maxNumChars) {
				temp = temp.Remove(_maxNumChars);
			}
			
			// Assume that all non-english, non-number, non-chinese characters should be removed
			for (int i = 0; i < temp.Length; ++i) {
				string	value = temp[i].ToString();
				
				if (!StringHelper.IsChinese(value) && !StringHelper.IsEngOrNum(value)) {
					temp = temp.Remove(i, 1);
					// Steps back so the character that moved into index i is checked as well.
					--i;
				}
				
			}

			_textInput.value = temp;
		}
		if (_onChangeAction != null) {
			_onChangeAction();
		}
	}
}
