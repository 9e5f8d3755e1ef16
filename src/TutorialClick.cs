/*
 * Guides the player to click one target object in a tutorial step. Init finds the target by path,
 * hides the shared tutorial panel and collects other enabled colliders to block. DoLogic then
 * places and shows the panel with hand and text, applies the optional mask, and hooks a one-shot
 * click callback on the target, either at once or after a delay. It also turns off the collected
 * colliders and can attach an animation. The click leads to OnLogicDone, which either finishes
 * through the base class or waits for the matching end trigger before adding progress to the
 * owning instance. Reset undoes each change: mask, panel, added button, disabled colliders and
 * added animation.
 */
using UnityEngine;
using System.Collections;

public class TutorialClick : TutorialAssistant
{
	public string targetPath;				// path to target object(has collider)
	/// <summary>
	/// Passed to TutorialPanel.SetParent in DoLogic before the panel is positioned.
	/// </summary>
	public string parentPath;
	[SerializeField] public Vector3 panelLocation;
	[SerializeField] public Vector3 handLocation;
	[SerializeField] public Vector3 textLocation;
	[SerializeField] public Vector3 panelRotation;
	[SerializeField] public Vector3 handRotation;
	[SerializeField] public Vector3 textRotation;
	[SerializeField] public Vector3 handScale = Vector3.one;
	public bool showHand = true;
	public string text;
	public Color textColor = Color.black;
	/// <summary>
	/// Any value of zero or more hooks the click through the coroutine; only a negative value hooks
	/// it directly inside DoLogic.
	/// </summary>
	public float assignOnClickEventDelay;
	/// <summary>
	/// Init collects the colliders under these paths, including inactive children, and DoLogic
	/// turns them off for the duration of the step.
	/// </summary>
	public string[] disableColliderOnPath;
	/// <summary>
	/// Attached as a new Animation component on the object at addAnimationToPath, or on the target
	/// when that path gives no object.
	/// </summary>
	public AnimationClip addAnimationClip;
	public string addAnimationToPath;
	public MaskSetting maskSetting; 

	/// <summary>
	/// Component added by AddAnimationOnTarget; Reset destroys it.
	/// </summary>
	private Animation addedAniamtion;
	private System.Collections.Generic.List<GameObject> disableCollidersOnGOs;
	/// <summary>
	/// Built once in Init, without duplicates, from colliders that were enabled at that moment.
	/// </summary>
	private System.Collections.Generic.List<Collider> collidersToBeDisabled;
	/// <summary>
	/// Colliders actually switched off; ResetColliders re-enables them, and DisableColliders never
	/// adds the same collider twice.
	/// </summary>
	private System.Collections.Generic.List<Collider> disabledColliders;

	/// <summary>
	/// When true, CheckEssentials rejects a target that is not active in the hierarchy.
	/// </summary>
	public bool checkActivatedOfTargetObj = true;
	
	TutorialPanel _tp;
	Transform _targetTF;
	/// <summary>
	/// Set only when the target had neither a UIButton nor a UIEventTrigger, so Reset destroys just
	/// the button this step added.
	/// </summary>
	UIButton _addedUIBtn;
	Coroutine onLogicDoneCoroutine;

	/// <summary>
	/// int.MinValue is the marker for "no depth saved"; ResetPanelOnTarget restores a depth only
	/// when another value is stored.
	/// </summary>
	int originalPanelDepth = int.MinValue;
	/// <summary>
	/// Each call of AddPanelOrChangeDepthOnTarget sets one of these two: addedUIPanel when a panel
	/// was added, modifiedPanel when an existing panel's depth was changed.
	/// </summary>
	UIPanel addedUIPanel;
	UIPanel modifiedPanel;

	protected override void Init ()
	{
		// A missing target or a target without a collider only logs a warning here;
		// CheckEssentials is where those cases make the step fail.
		if (!string.IsNullOrEmpty(targetPath)) {
			_targetTF = GameObjectHelper.GetTransformByPath(targetPath);
			if (_targetTF == null)
			{
				Debug.LogWarning("TutorialClick:Init - Can't find target object " + targetPath);
			}
			else if (_targetTF.GetComponentInChildren<Collider>(true) == null)
			{
				Debug.LogWarning("TutorialClick:Init - Can't find collider on target object " + targetPath);
			}
		}

		// If the panel is missing, Init returns before the collider list is built, so
		// collidersToBeDisabled stays null and DisableColliders does nothing.
		_tp = TutorialPanel.GetTutorialPanel();
		if (_tp == null)
		{
			Debug.LogWarning("TutorialClick::Init - Can't get TutorialPanel instance.");
			return;
		}
		
		// Keeps the panel hidden until DoLogic has placed it and switched it on.
		_tp.TogglePanel(false);

		if (disableColliderOnPath != null && disableColliderOnPath.Length > 0)
		{
			collidersToBeDisabled = new System.Collections.Generic.List<Collider>();

			Collider ignoreCollider = null;
			// The target's own first collider is excluded, so the click target stays clickable
			// even if it lies under one of the disabled paths.
			if (_targetTF != null) { ignoreCollider = _targetTF.GetComponentInChildren<Collider>(true); }

			for (int i = 0; i < disableColliderOnPath.Length; i++)
			{
				GameObject go = GameObjectHelper.GetObjectByPath(disableColliderOnPath[i]);
				if (go == null) { continue; }

				Collider[] cols = go.GetComponentsInChildren<Collider>(true);
				if (cols == null || cols.Length == 0) { continue; }

				for (int j = 0; j < cols.Length; j++)
				{
					Collider collider = cols[j];
					// Colliders already disabled at Init are skipped, so ResetColliders never
					// turns on a collider that started off.
					if (!collider.enabled || 
					    ignoreCollider == collider ||
					    collidersToBeDisabled.Contains(collider))
					{
						continue;
					}

					collidersToBeDisabled.Add(collider);
				}

			}
		}
	}
	
	protected override void DoLogic ()
	{
		base.DoLogic();

		// The panel is fully placed and labelled before TogglePanel(true), so it appears in its
		// final position.
		_tp.ToggleHandSprite(showHand);
		_tp.SetParent(parentPath);
		_tp.SetTransform(
			panelLocation, handLocation, textLocation, 
			panelRotation, handRotation, textRotation, 
			handScale
			);
		_tp.SetTextLabel(text, textColor);
		_tp.TogglePanel(true);

		SetMask();

		// With assignOnClickEventDelay = 0.5, the panel shows at once, but a click on the target
		// is not counted until OnLogicDone is hooked half a second later.
		if (assignOnClickEventDelay >= 0f)
		{
			StartCoroutine(AssignOnClickEventCoroutine());
		}
		else
		{
			AssignOnClickEvent();
		}

		// The colliders are disabled right away, not after the click delay.
		DisableColliders();

		AddAnimationOnTarget();
	}
	
	protected override bool CheckEssentials ()
	{
		// Returns false when the panel, the target or a collider under the target is missing; this
		// case logs nothing here.
		if (_tp == null || _targetTF == null || _targetTF.GetComponentInChildren<Collider>(true) == null)
		{
			return false;
		}
		if (checkActivatedOfTargetObj && !_targetTF.gameObject.activeInHierarchy)
		{
			Debug.LogWarning("TutorialClick:CheckEssentials - Terminate tutorial instance due to incorrect initilazion.");
			return false;
		}

		return true;
	}

	public override void Reset ()
	{
		// Mask and panel are reset only when the panel exists, because both use _tp; colliders and
		// the animation are restored in every case.
		if (_tp != null)
		{
			ResetMask();
			_tp.ResetPanel();
			_tp.TogglePanel(false);
		}

		if (_addedUIBtn != null)
		{
			Destroy(_addedUIBtn);
		}

		ResetColliders();
		DestroyAddedAnimation();
	}

	IEnumerator AssignOnClickEventCoroutine()
	{
		yield return new WaitForSeconds(assignOnClickEventDelay);
		AssignOnClickEvent();
	}
	
	/// <summary>
	/// Uses an existing UIButton first, then a UIEventTrigger, and otherwise adds a UIButton. In
	/// each branch the delegate is marked oneShot before it is added, so a single click calls
	/// OnLogicDone. An invalid delegate is never added.
	/// </summary>
	void AssignOnClickEvent()
	{
		UIButton targetuiButton = _targetTF.GetComponent<UIButton>();
		UIEventTrigger targetUIEventTrigger = _targetTF.GetComponent<UIEventTrigger>();

		EventDelegate eDelegate = new EventDelegate(OnLogicDone);

		if (targetuiButton != null)
		{
			if (eDelegate.isValid)
			{
				eDelegate.oneShot = true;
				targetuiButton.onClick.Add(eDelegate);
			}
		}
		else if (targetUIEventTrigger != null)
		{
			if (eDelegate.isValid)
			{
				eDelegate.oneShot = true;
				targetUIEventTrigger.onClick.Add(eDelegate);
			}
		}
		else
		{
			// Add a button on the transform as adddintion if not exist
			// May impact others GUI's batching
			_addedUIBtn = _targetTF.gameObject.AddComponent<UIButton>();
			if (eDelegate.isValid)
			{
				eDelegate.oneShot = true;
				_addedUIBtn.onClick.Add(eDelegate);
			}
		}
	}

	void DisableColliders()
	{
		if (collidersToBeDisabled == null || collidersToBeDisabled.Count == 0)
		{
			return;
		}

		if (disabledColliders == null)
		{
			disabledColliders = new System.Collections.Generic.List<Collider>();
		}

		for (int i = 0; i < collidersToBeDisabled.Count; i++)
		{
			Collider col = collidersToBeDisabled[i];
			col.enabled = false;

			// The Contains check keeps disabledColliders free of duplicates if DoLogic runs again.
			if (!disabledColliders.Contains(col))
			{
				disabledColliders.Add(col);
			}
		}
	}

	void ResetColliders()
	{
		if (disabledColliders == null || disabledColliders.Count == 0)
		{
			return;
		}

		for (int i = 0; i < disabledColliders.Count; i++)
		{
			// Skips colliders that Unity has destroyed since they were disabled.
			if (disabledColliders[i] != null)
			{
				disabledColliders[i].enabled = true;
			}
		}
	}

	void AddAnimationOnTarget()
	{
		GameObject addAnimationOnGO = null;

		if (!string.IsNullOrEmpty(addAnimationToPath))
		{
			addAnimationOnGO = GameObjectHelper.GetObjectByPath(addAnimationToPath);
		}

		// Falls back to the target when the path is empty or names no object.
		if (addAnimationOnGO == null && _targetTF != null)
		{
			addAnimationOnGO = _targetTF.gameObject;
		}

		if (addAnimationOnGO == null || addAnimationClip == null) { return; }

		// Leaves any object that already has an Animation component untouched.
		if (addAnimationOnGO.GetComponent<Animation>()) { 
			Debug.LogWarning(GetType()+":AddAnimationOnTarget() - Target allready has animation, can't add more.");
			return; 
		}

		if (addedAniamtion != null)
		{
			Destroy(addedAniamtion);
		}

		addedAniamtion = addAnimationOnGO.gameObject.AddComponent<Animation>();
		addedAniamtion.clip = addAnimationClip;
		addedAniamtion.playAutomatically = true;

		// Switching the object off and on again lets the new component start its clip through
		// playAutomatically.
		addAnimationOnGO.SetActive(false);
		addAnimationOnGO.SetActive(true);
	}

	void DestroyAddedAnimation()
	{
		if (addedAniamtion != null)
		{
			Destroy(addedAniamtion);
		}
	}

	/// <summary>
	/// Lifts the highlighted object above the mask. It uses the object at hightlightObjPath, or the
	/// target if there is none, and either adds a UIPanel or raises the depth of the existing one
	/// to 1100. An existing panel's depth is saved first so that ResetPanelOnTarget can restore it.
	/// </summary>
	void AddPanelOrChangeDepthOnTarget()
	{
		if (maskSetting == null) { return; }

		if (string.IsNullOrEmpty(maskSetting.hightlightObjPath) && _targetTF == null) { return; }

		Transform maskTF = null;
		if (maskSetting.hightlightObjPath != string.Empty) { maskTF = GameObjectHelper.GetTransformByPath(maskSetting.hightlightObjPath); }
		if (maskTF == null) { maskTF = _targetTF; }

		UIPanel panel = maskTF.GetComponent<UIPanel>();
		if (panel == null)
		{
			panel = maskTF.gameObject.AddComponent<UIPanel>();
			addedUIPanel = panel;
		}
		else
		{
			originalPanelDepth = panel.depth;
			modifiedPanel = panel;
		}

		panel.depth = 1100;

		// Only an object that was already active is toggled, so the refresh never activates a
		// hidden object.
		if (maskTF.gameObject.activeSelf)
		{
			maskTF.gameObject.SetActive(false);
			maskTF.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Undoes whichever change AddPanelOrChangeDepthOnTarget made: it destroys an added panel, or
	/// restores the saved depth and clears the marker.
	/// </summary>
	void ResetPanelOnTarget()
	{
		if (addedUIPanel != null)
		{
			Destroy(addedUIPanel);
			addedUIPanel = null;
		}
		else if (modifiedPanel != null && originalPanelDepth != int.MinValue)
		{
			modifiedPanel.depth = originalPanelDepth;
			modifiedPanel = null;
			originalPanelDepth = int.MinValue;
		}
	}

	/// <summary>
	/// In texture-clip mode, the target's world position is converted into the panel's local space
	/// and passed with maskSetting.offSet to place the mask texture. Otherwise the texture is
	/// hidden and only the background is shown. Both branches then raise the highlighted object
	/// above the mask.
	/// </summary>
	void SetMask()
	{
		if (maskSetting == null || !maskSetting.isShownMask) { return; }

		if (maskSetting.doTextureClip)
		{
			Vector3 offSet = Vector3.zero;
			if (_targetTF != null)
			{
				offSet = _tp.transform.InverseTransformPoint(_targetTF.position);
			}
			_tp.ToggleMaskBGGO(true);
			_tp.ToggleMaskTextureGO(true, offSet, maskSetting.offSet);
		}
		else
		{
			_tp.ToggleMaskTextureGO(false, default(Vector3), default(Vector2));
			_tp.ToggleMaskBGGO(true);
		}

		AddPanelOrChangeDepthOnTarget();
	}
	
	/// <summary>
	/// Uses the same guard and branches as SetMask, hiding what SetMask showed and then resetting
	/// the target's panel.
	/// </summary>
	void ResetMask()
	{
		if (maskSetting == null || !maskSetting.isShownMask) { return; }

		if (maskSetting.doTextureClip)
		{
			_tp.ToggleMaskBGGO(false);
			_tp.ToggleMaskTextureGO(false, default(Vector3), default(Vector2));
		}
		else
		{
			_tp.ToggleMaskBGGO(false);
		}

		ResetPanelOnTarget();

	}

	/// <summary>
	/// Reached through the click delegate; with no end trigger set, the step finishes immediately
	/// through the base class.
	/// </summary>
	protected override void OnLogicDone ()
	{
		if (endTrigger == Trigger.NONE)
		{
			base.OnLogicDone();
		}
		else
		{
			StartCoroutine(OnLogicDoneWhenMeetEndTrigger());
		}
	}

	/// <summary>
	/// Checks once per frame until gotEndTrigger equals endTrigger. It then sets hasLogicDone and
	/// increments the instance's progress directly, instead of going through base.OnLogicDone. If
	/// tutorialInstance is null, the loop ends without adding progress.
	/// </summary>
	protected virtual IEnumerator OnLogicDoneWhenMeetEndTrigger ()
	{
		// waiting for end trigger receive
		while (gotEndTrigger != endTrigger)
		{
			yield return null;
		}

		if (tutorialInstance != null)
		{
			hasLogicDone = true;
			tutorialInstance.ProgressIncreament();
		}

	}
}

[System.Serializable]
public class MaskSetting
{
	/// <summary>
	/// Gates both SetMask and ResetMask; when false, no mask or panel depth change is applied.
	/// </summary>
	public bool isShownMask;
	public bool doTextureClip;
	public string hightlightObjPath;
	/// <summary>
	/// Second offset passed to ToggleMaskTextureGO alongside the target's panel-space position.
	/// </summary>
	public Vector2 offSet;
}
