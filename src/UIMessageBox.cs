/*
 * Hosts four popups as children of one GameObject: a general box, a small notice, a decision box
 * and a reward box. Each Show method fills its box, stores the callbacks in shared static fields
 * and activates the object, moving that box to the centre while hidden boxes sit far off screen.
 * Each click handler hides its box before it runs the stored callback. The callbacks are shared,
 * and hiding any box deactivates the whole object, so only one box should be open at a time.
 */
using UnityEngine;
using System.Collections;

public class UIMessageBox : MonoBehaviour {
	
	private static UIMessageBox _instance;
	
	[SerializeField] private Transform _generalMessageBoxTF;
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _descriptionlabel;
	[SerializeField] private UISprite _iconSprite;
	[SerializeField] private UILabel _confirmLabel;
	[SerializeField] private UILabel _cancelLabel;
	[SerializeField] private Transform _cancelTF;
	
	[SerializeField] private Transform _smallMessageBoxTF;
	[SerializeField] private UILabel _smallMessageDescLabel;
	[SerializeField] private ParticleSystem _smallMessagePS;

	[SerializeField] private Transform _decisionMessageBoxTF;
	[SerializeField] private UILabel _decisionMessageDescLabel;
	[SerializeField] private UILabel _decisionConfirmLabel;	
	[SerializeField] private UILabel _decisionCancelLabel;
	
	[SerializeField] private Transform _rewardBoxTF;
	[SerializeField] private UILabel _rewardTitleLabel;
	[SerializeField] private UILabel _rewardDescLabel;
	[SerializeField] private GameObject _rewardIconGO;
	[SerializeField] private Transform _rewardTF;
	[SerializeField] private SpriteRenderer _rewardItemSR;
	[SerializeField] private SpriteRenderer _rewardItemLSR;	
	[SerializeField] private GameObject _rewardEquipButtonGO;
	[SerializeField] private Transform _rewardConfirmButtonTF;

	/// <summary>
	/// When set in the inspector, each Show call logs its arguments.
	/// </summary>
	[SerializeField] private bool _debugMode = false;
	
	private Animation _rewardAnimation;
	
	/// <summary>
	/// Shared by all four boxes. Every Show call replaces the confirm callback; the general and
	/// decision boxes also replace the cancel callback.
	/// </summary>
	private static UnityEngine.Events.UnityAction confirmButtonClickedEvent;
	private static UnityEngine.Events.UnityAction cancelButtonClickedEvent;

	/// <summary>
	/// Run only by the reward box's equip button.
	/// </summary>
	private static UnityEngine.Events.UnityAction rewardUsedEvent;
	
	void Awake() {
		_instance = this;
		_rewardAnimation = _rewardBoxTF.GetComponent<Animation>();
		Toggle(false);
	}
	
	/// <summary>
	/// Returns false when no instance has been set.
	/// </summary>
	public static bool isShown {
		get {
			if (_instance == null) {
				return false;
			}
			return _instance.gameObject.activeSelf;
		}
	}
	
	static void Toggle(bool isShown = true) {
		_instance.gameObject.SetActive(isShown);	
	}
	
	public static void ShowGeneralBox(string titleText,
									 string spriteName,
	                                 string descriptionText, 
	                                 string confirmText,  
	                                 string cancelText = null,
	                                 UnityEngine.Events.UnityAction confirmEvent = null, 
	                                 UnityEngine.Events.UnityAction cancelEvent = null) {
		if (_instance._debugMode) {
			Debug.Log (string.Format("UIMessageBox:ShowGeneralBox({0},{1},{2},{3},{4}",titleText, spriteName, descriptionText, confirmText, cancelText));
		}
		
		_instance._titleLabel.text = titleText;
		if (!string.IsNullOrEmpty(spriteName)) {
			_instance._iconSprite.gameObject.SetActive(true);
			_instance._iconSprite.spriteName = spriteName;
		} else {
			_instance._iconSprite.spriteName = null;
			_instance._iconSprite.gameObject.SetActive(false);
		}
		_instance._descriptionlabel.text = descriptionText;
		
		_instance._confirmLabel.text = confirmText;
		
		Transform confirmButtonTF = _instance._confirmLabel.transform.parent;
		GameObject cancelButtonGO = _instance._cancelTF.gameObject;
		// With no cancel text, the cancel button is hidden and confirm sits centred at x 0;
		// otherwise confirm moves to x -65 beside the cancel button.
		if (string.IsNullOrEmpty(cancelText)) {
			confirmButtonTF.localPosition = new Vector3(0.0f, -134.0f, 0.0f);
			cancelButtonGO.SetActive(false);
		} else {
			_instance._cancelLabel.text = cancelText;
			cancelButtonGO.SetActive(true);
			confirmButtonTF.localPosition = new Vector3(-65.0f, -134.0f, 0.0f);
		}
		confirmButtonClickedEvent = confirmEvent;
		cancelButtonClickedEvent = cancelEvent;
		
		_instance.ToggleGeneralBox(true);
	}
	
	void ToggleGeneralBox(bool isShown = true) {
		Toggle(isShown);
		// Showing puts the box at the centre; hiding parks it 1000 units up, out of view.
		_generalMessageBoxTF.localPosition = isShown ? Vector3.zero : Vector3.up * 1000.0f;
	}
	
	public void OnGeneralMessageBoxConfirmClick() {
		ToggleGeneralBox(false);
		// Hiding first lets a callback that opens another popup keep it open; in the reverse order
		// the new popup would be deactivated again.
		if (confirmButtonClickedEvent != null) {
			confirmButtonClickedEvent();
		}
	}
	
	public void OnGeneralMessageBoxCancelClick() {
		ToggleGeneralBox(false);
		if (cancelButtonClickedEvent != null) {
			cancelButtonClickedEvent();
		}
	}
	
	public static void ShowSmallMessageBox(string descriptionText, 
	                                       UnityEngine.Events.UnityAction confirmEvent = null,
										   bool isReward = false,
										   int coinsAmount = 1) {
		if (_instance._debugMode) {
			Debug.Log (string.Format("UIMessageBox:ShowSmallRewardMessageBox({0})",descriptionText));

		}
		
		_instance._smallMessageDescLabel.text = descriptionText;
		confirmButtonClickedEvent = confirmEvent;
		_instance.ToggleSmallMessageBox(true);

		// Reward notices also emit 20 particles and play the coin sound for coinsAmount.
		if (isReward) {
			_instance._smallMessagePS.Emit(20);
			AudioManager.PlayRewardCoinCollect(coinsAmount);
		}
	}
	
	void ToggleSmallMessageBox(bool isShown = true) {
		Toggle(isShown);
		_smallMessageBoxTF.localPosition = isShown ? Vector3.zero : new Vector3(1000.0f, -1200.0f, 0.0f);
	}
	
	public void OnSmallMessageBoxConfirmClick() {
		ToggleSmallMessageBox(false);
		if (confirmButtonClickedEvent != null) {
			confirmButtonClickedEvent();
		}
	}
	
	public static void ShowDecisionMessageBox(string descriptionText,
	                                          string confirmText, UnityEngine.Events.UnityAction confirmEvent,
	                                          string cancelText, UnityEngine.Events.UnityAction cancelEvent) {
		if (_instance._debugMode) {
			Debug.Log (string.Format("UIMessageBox:ShowDecisionMessageBox({0})",descriptionText));
		}
		
		_instance._decisionMessageDescLabel.text = descriptionText;
		_instance._decisionConfirmLabel.text = confirmText;
		confirmButtonClickedEvent = confirmEvent;
		_instance._decisionCancelLabel.text = cancelText;
		cancelButtonClickedEvent = cancelEvent;
		_instance.ToggleDecisionMessageBox(true);
	}
	
	void ToggleDecisionMessageBox(bool isShown = true) {
		Toggle(isShown);
		_decisionMessageBoxTF.localPosition = isShown ? Vector3.zero : new Vector3(1000.0f, -1800.0f, 0.0f);
	}
	
	public void OnDecisionMessageBoxConfirmClick() {
		ToggleDecisionMessageBox(false);
		if (confirmButtonClickedEvent != null) {
			confirmButtonClickedEvent();
		}
	}
	
	public void OnDecisionMessageBoxCancelClick() {
		ToggleDecisionMessageBox(false);
		if (cancelButtonClickedEvent != null) {
			cancelButtonClickedEvent();
		}
	}
	
	public static void ShowRewardBox(string titleText,
	                                 string descriptionText,
	                                 Sprite sprite,
	                                 bool equippable = false,
	                                 UnityEngine.Events.UnityAction rewardReceivedCallback = null,
									 UnityEngine.Events.UnityAction rewardUsedCallback = null,
									 bool isLarge = false,
									 string equipBtnText = "") {
		if (_instance._debugMode) {
			Debug.Log (string.Format("UIMessageBox:ShowRewardBox({0},{1},{2},{3})",titleText, descriptionText, sprite, equippable));

		}

		_instance._rewardTitleLabel.text = titleText;
		_instance._rewardDescLabel.text = descriptionText;
		// The generic icon shows only when no sprite is given. Otherwise exactly one of the two
		// sprite renderers shows the sprite, the large one when isLarge is true.
		_instance._rewardIconGO.SetActive(sprite == null);
		
		if (sprite == null) {
			_instance._rewardItemLSR.gameObject.SetActive(false);
			_instance._rewardItemSR.gameObject.SetActive(false);
		} else if (isLarge) {
			_instance._rewardItemSR.gameObject.SetActive(false);
			_instance._rewardItemLSR.gameObject.SetActive(true);
			_instance._rewardItemLSR.sprite = sprite;
		} else {
			_instance._rewardItemLSR.gameObject.SetActive(false);
			_instance._rewardItemSR.gameObject.SetActive(true);
			_instance._rewardItemSR.sprite = sprite;
		}

		GameObject equipButtonGO = _instance._rewardEquipButtonGO;
		Transform confirmButtonTF = _instance._rewardConfirmButtonTF;

		// The equip button text is set only when one is passed, so a later call without
		// equipBtnText keeps the last text.
		if (!string.IsNullOrEmpty(equipBtnText) && equipButtonGO != null)	{
			UILabel label = equipButtonGO.GetComponentInChildren<UILabel>();
			if (label != null) {
				label.text = equipBtnText;
			}
		}

		// With an equip button, the confirm button moves to x -68 beside it; without one, it is
		// centred at x 0.
		if (equippable) {
			equipButtonGO.SetActive(true);
			confirmButtonTF.localPosition = new Vector3 (-68, -135.9f, 0);
		} else {	
			equipButtonGO.SetActive(false);
			confirmButtonTF.localPosition = new Vector3 (0, -135.9f, 0);
		}
		
		confirmButtonClickedEvent = rewardReceivedCallback;
		
		rewardUsedEvent = rewardUsedCallback;
		_instance.ToggleRewardBox(true);
	}
	
	void ToggleRewardBox(bool isShown = true) {
		Toggle(isShown);
		_rewardBoxTF.localPosition = isShown ? Vector3.zero : new Vector3(1000.0f, -600.0f, 0.0f);
		// StartCoroutine needs an active object, so it runs only after Toggle has turned the
		// object on.
		if (isShown) {
			StartCoroutine(RewardAnimCoroutine());
		}
	}
	
	/// <summary>
	/// Waits until the end of the frame, then rewinds and plays the reward animation so it starts
	/// from its first frame on every show.
	/// </summary>
	IEnumerator RewardAnimCoroutine() {
		yield return new WaitForEndOfFrame();
		_rewardAnimation.Rewind();
		_rewardAnimation.Play();		
	}
	
	public void OnRewardBoxConfirmClick() {
		ToggleRewardBox(false);
		if (confirmButtonClickedEvent != null) {
			confirmButtonClickedEvent();
		}
	}
	
	/// <summary>
	/// Runs the used callback first, then the normal confirm path, which hides the box and runs the
	/// received callback.
	/// </summary>
	public void OnRewardBoxUseRewardClick() {
		if (rewardUsedEvent != null) {
			rewardUsedEvent();
		}
		OnRewardBoxConfirmClick();
	}
}
