/*
 * A tutorial step that places a destination marker under a parent found by path and waits for a
 * tap to show it. It then completes once the object at targetPath comes within ALLOWABLE_OFFSET of
 * the marker's configured local position. If either the marker or the target cannot be found, the
 * essentials check fails and the step does not run.
 */
using UnityEngine;

public class TutorialMoveTo : TutorialAssistant {

	#region Constants
	const float		ALLOWABLE_OFFSET			= 0.15f;
	#endregion

	#region Public inspectors
	public GameObject	destinationIndicatorGO;
	public string		defaultParentPath;
	public string		targetPath;
	#endregion

	[SerializeField]
	public Vector3		destinationLocalPosition;
	[SerializeField]
	public Vector3		destinationLocalRotation;
	#region Private member variables
	Transform	_targetTF							= null;
	Transform	_destinationIndicatorTF				= null;

	Vector3		_playerCurrPos						= Vector3.zero;
	#endregion

	#region Unity callback methods

	protected override void Init() {
		_playerCurrPos = PlayerController.instance.myTransform.position;

		GameObject go = null;
		if (destinationIndicatorGO != null) {
			go = GameObjectHelper.InstantiateObjectAndAddChild(destinationIndicatorGO, defaultParentPath);
		}

		if (go != null) {
			_destinationIndicatorTF = go.transform;
			_destinationIndicatorTF.transform.localPosition = destinationLocalPosition;
			_destinationIndicatorTF.transform.localRotation = Quaternion.Euler(destinationLocalRotation);
			_destinationIndicatorTF.gameObject.SetActive(false);
		}

		_targetTF = GameObjectHelper.GetTransformByPath(targetPath);
	}

	protected override bool CheckEssentials() {
		if (_targetTF == null || _destinationIndicatorTF == null) {
			Debug.LogError("TutorialMoveTo::CheckEssentials() >> Terminate tutorial instance due to incorrect initilazion.");
			return false;
		}
		return true;
	}

	protected override void DoLogic() {
		base.DoLogic();

		_destinationIndicatorTF.gameObject.SetActive(true);
	}

	protected override void OnLogicUpdate() {
		// The target's own local position is compared with the value used to place the marker. For
		// example, a target at (1, 0, 0.1) against a destination of (1, 0, 0) is 0.1 away, within
		// 0.15, and completes the step.
		if (Mathf.Abs(Vector3.Distance(_targetTF.localPosition, destinationLocalPosition)) <= ALLOWABLE_OFFSET) {
			hasLogicUpdateDone = true;
		}
	}

	public override void Reset() {
		if (_destinationIndicatorTF != null) {
			GameObject.Destroy(_destinationIndicatorTF.gameObject);
		}
	}

	// Do job on Update
	protected virtual void Update () {

		if (!isEssentialsOk) return;
	
		// The first left click or touch starts the step, and no per-frame check runs before it.
		if (!isLogicStart && Input.GetMouseButtonDown(0)) {
			DoLogic();
		}

		if (!isLogicStart || hasLogicDone) return;

		OnLogicUpdate();

		if (hasLogicUpdateDone)
			OnLogicDone();
	}

	#endregion
}
