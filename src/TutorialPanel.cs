/*
 * Manages one tutorial overlay that holds a pointing hand, a text label and two optional masks.
 * GetTutorialPanel creates it from a resource path under a default parent on first use and
 * remembers that parent. Later calls return the same panel through the static transform set in
 * Init. Tutorial steps then reparent it, place its parts, set localized text and show or hide
 * masks, and ResetPanel returns it to its starting look.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour {

	#region Constants
	const string	PATH				= @"Tutorials/TutorialPanel";
	#endregion

	#region Static public inspectors
	/// <summary>
	/// Static, so every caller shares one panel; GetTutorialPanel tests it to avoid creating a
	/// second.
	/// </summary>
	static Transform	myTransform;
	#endregion

	#region Public inspectors
	#endregion

	#region Private member variables
	Transform			handTF;
	Transform			textTF;

	GameObject			maskBGGO;
	GameObject			maskTextureGO;

	UISprite			handSprite;
	UILabel				textLabel;
	#endregion

	#region Static private variables
	/// <summary>
	/// Recorded as the parent of the first created panel so SetParentToDefault can move it back
	/// after a step reparents it.
	/// </summary>
	static GameObject	defaultParentGO;
	#endregion
	

	#region Unity callback methods

	void Awake() {
		Init();
	}

	#endregion

	#region Private methods

	void Init() {
		myTransform = transform;
		// The hand and text children are expected at these paths. The masks are optional and stay
		// null when missing, and their toggles then do nothing.
		handTF = myTransform.Find("Indicator/Hand");
		textTF = myTransform.Find("Indicator/Text");

		Transform maskBG = myTransform.Find("MaskBG");
		if (maskBG != null) {
			maskBGGO = maskBG.gameObject;
		}

		Transform maskTexture = myTransform.Find("MaskTexture");
		if (maskTexture != null) {
			maskTextureGO = maskTexture.gameObject;
		}

		handSprite = handTF.GetComponent<UISprite>();
		textLabel = textTF.GetComponent<UILabel>();
	}
	#endregion

	#region Static public methods

	public static TutorialPanel GetTutorialPanel() {
		if (myTransform != null) {
			return myTransform.GetComponent<TutorialPanel>();
		}
	
		GameObject go = GameObjectHelper.InstantiateObjectAndAddChild(PATH, Constants.TUTORIAL_PANEL_DEFAULT_PARENT);
		if (go != null) {
			// The new panel's parent is recorded as the default here, the only place it is set; if
			// instantiation yields nothing, the method returns null.
			defaultParentGO = go.transform.parent.gameObject;
			return go.GetComponent<TutorialPanel>();
		}
		return null;
	}

	#endregion

	#region Public methods
	public void SetParent(string path) {
		if (myTransform == null) {
			Debug.LogError("TutorialPanel::SetParent() >> myTransform is null.");
		}

		GameObject parentGO = GameObjectHelper.GetObjectByPath(path);
		if (parentGO == null) {
			Debug.LogError("TutorialPanel::SetParent() >> Can't find parent object by path: " + path);
		}

		myTransform.parent = parentGO.transform;
		myTransform.localPosition = Vector3.one;
		myTransform.localScale = Vector3.one;
		myTransform.localRotation = Quaternion.identity;
	}

	public void SetParent(Transform parentTrans) {
		if (myTransform == null) {
			Debug.LogError("TutorialPanel::SetParent() >> myTransform is null.");
		}

		if (parentTrans == null) {
			Debug.LogError("TutorialPanel::SetParent() >> parentTrans is null.");
		}
		
		myTransform.parent = parentTrans;
		myTransform.localPosition = Vector3.one;
		myTransform.localScale = Vector3.one;
		myTransform.localRotation = Quaternion.identity;
	}
	
	public void SetParentToDefault() {
		if (myTransform == null) {
			Debug.LogError("TutorialPanel::SetParent() >> myTransform is null.");
		}

		if (defaultParentGO == null) {
			Debug.LogError("TutorialPanel::SetParent() >> defaultParentGO is null.");
		}

		myTransform.parent = defaultParentGO.transform;
		myTransform.localPosition = Vector3.one;
		myTransform.localScale = Vector3.one;
		myTransform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Positions the panel, hand and text in their parents' local space, with rotations as Euler
	/// angles in degrees. Only the hand takes a scale. Each missing part is logged and skipped
	/// while the others are still set.
	/// </summary>
	public void SetTransform(Vector3 panelLocalPos, Vector3 handLocalPos, Vector3 textLocalPos, Vector3 panelLocalRot, Vector3 handLocalRot, Vector3 textLocalRot, Vector3 handLocalScale) {
		if (myTransform != null) {
			myTransform.localPosition = panelLocalPos;
			myTransform.localRotation = Quaternion.Euler(panelLocalRot);
		} else {
			Debug.LogError("TutorialPanel::SetTransform() >> myTransform is null.");
		}

		if (handTF != null) {
			handTF.localPosition = handLocalPos;
			handTF.localRotation = Quaternion.Euler(handLocalRot);
			handTF.localScale = handLocalScale;
		} else {
			Debug.LogError("TutorialPanel::SetTransform() >> handTF is null.");
		}

		if (textTF != null) {
			textTF.localPosition = textLocalPos;
			textTF.localRotation = Quaternion.Euler(textLocalRot);
		} else {
			Debug.LogError("TutorialPanel::SetTransform() >> textTF is null.");
		}
	}
	
	public void SetTextLabel(string text) {
		if (textLabel != null) {
			textLabel.text = StringHelper.Localize(text);
		} else {
			Debug.LogError("TutorialPanel::SetTransform() >> textLabel is null.");
		}
	}
	
	public void SetTextLabel(string text, Color color) {
		if (textLabel != null) {
			textLabel.text = StringHelper.Localize(text);
			textLabel.color = color;
		} else {
			Debug.LogError("TutorialPanel::SetTransform() >> textLabel is null.");
		}
	}
	
	public void ToggleHandSprite(bool isEnable) {
		if (handSprite == null) {
			Debug.LogError("TutorialPanel::SetTransform() >> textLabel is null.");
			return;
		}

		if (handSprite.enabled != isEnable) {
			handSprite.enabled = isEnable;
		}
	}
	
	public void ToggleMaskBGGO(bool isShown) {
		if (maskBGGO == null || maskBGGO.activeSelf == isShown) return;
		maskBGGO.SetActive(isShown);
	}
	
	/// <summary>
	/// The early return means a call that does not change visibility also leaves position and clip
	/// offset alone, so an already visible mask must be hidden before it can be moved. Hiding with
	/// the default arguments also sets position and offset to zero.
	/// </summary>
	public void ToggleMaskTextureGO(bool isShown, Vector3 localPos = default(Vector3), Vector2 offset = default(Vector2)) {
		if (maskTextureGO == null || maskTextureGO.activeSelf == isShown) return;
		maskTextureGO.SetActive(isShown);
		maskTextureGO.transform.localPosition = localPos;

		UIPanel panel = maskTextureGO.GetComponent<UIPanel>();
		panel.clipOffset = offset;
	}

	/// <summary>
	/// Restores the state each step starts from: default parent, hand visible, both masks hidden,
	/// and the label set from empty text.
	/// </summary>
	public void ResetPanel() {
		// Set parent to default
		SetParentToDefault();

		// Show hand sprite by default
		ToggleHandSprite(true);

		// Hide masks by default
		ToggleMaskBGGO(false);
		ToggleMaskTextureGO(false);

		// Clear out label by default
		SetTextLabel(string.Empty);
	}

	public void TogglePanel(bool isActivated) {
		if (myTransform == null) {
			Debug.LogError("TutorialPanel::TogglePanel() >> Tutorial panel hasn't been created.");
			return;
		}

		// Activation changes only when it differs, so repeated calls leave the object untouched.
		if (myTransform.gameObject.activeSelf != isActivated) {
			myTransform.gameObject.SetActive(isActivated);
		}
	}
	#endregion
}
