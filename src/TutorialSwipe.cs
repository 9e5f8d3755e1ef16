/*
 * A tutorial step that spawns a swipe indicator prefab under a named parent and lays out its
 * arrow, hand and text children from inspector values when the step starts. It completes once the
 * player drags far enough in roughly the desired direction. Each frame the drag is tracked from
 * mouse button 0 as press, movement and release flags, with the start point captured at the press.
 */
using UnityEngine;

public class TutorialSwipe : TutorialAssistant {

	#region Public inspector
	public GameObject	tutorialSwipeIndicatorPrefab;
	public string		defaultParentTFName;
	[HideInInspector]
	public GameObject	tmpIndicatorGO;
	#endregion

	[SerializeField]
	public Vector3	indicatorLocation;
	[SerializeField]
	public Vector3	arrowLocation;
	[SerializeField]
	public Vector3	handLocation;
	[SerializeField]
	public Vector3	textLocation;

	[SerializeField]
	public Vector3	indicatorRotation;
	[SerializeField]
	public Vector3	arrowRotation;
	[SerializeField]
	public Vector3	handRotation;
	[SerializeField]
	public Vector3	textRotation;

	/// <summary>
	/// Target drag direction in degrees, counted anticlockwise from screen right.
	/// </summary>
	public float	desiredSwipeAngle = 45.0f;
	/// <summary>
	/// Minimum drag length in screen pixels, measured from the press point to the current pointer.
	/// </summary>
	public float	swipeDistance = 100;


	#region Private member variables
	Transform	_arrowTF;
	Transform	_handTF;
	Transform	_textTF;
	Transform	_indicatorTF;

	/// <summary>
	/// _hasTouched marks a held press with a recorded start point; _hasStartSwipe marks that the
	/// pointer has since moved away from that point.
	/// </summary>
	bool		_hasTouched;
	bool		_hasStartSwipe;
	bool		_hasTutorialFinished;

	Vector3		_startSwipePos;
	Vector3		_currentSwipePos;
	#endregion


	#region Implemented virtual method

	protected override void Init() {
		if (tutorialSwipeIndicatorPrefab != null) {
			GameObject go = GameObjectHelper.InstantiateObjectAndAddChild(tutorialSwipeIndicatorPrefab, defaultParentTFName);
			if (go != null) {
				_indicatorTF = go.transform;
			}
		}
	}

	protected override void DoLogic() {
		base.DoLogic();
		// Children are looked up here rather than in Init, and any that are missing are simply not
		// laid out.
		if (_indicatorTF != null) {
			_arrowTF = _indicatorTF.Find("Arrow");
			_handTF = _indicatorTF.Find("Hand");
			_textTF = _indicatorTF.Find("Text");

			_indicatorTF.localScale = Vector3.one;
			_indicatorTF.localPosition = indicatorLocation;
			_indicatorTF.localRotation = Quaternion.Euler(indicatorRotation);
		}

		if (_arrowTF != null) {
			_arrowTF.localScale = Vector3.one;
			_arrowTF.localPosition = arrowLocation;
			_arrowTF.localRotation = Quaternion.Euler(arrowRotation);
		}

		if (_handTF != null) {
			_handTF.localScale = Vector3.one;
			_handTF.localPosition = handLocation;
			_handTF.localRotation = Quaternion.Euler(handRotation);
		}

		if (_textTF != null) {
			_textTF.localScale = Vector3.one;
			_textTF.localPosition = textLocation;
			_textTF.localRotation = Quaternion.Euler(textRotation);
		}
	}

	protected override bool CheckEssentials() {
		if (_indicatorTF == null) {
			Debug.LogError("TutorialSwipe::CheckEssentials() >> Terminate tutorial instance due to incorrect initilazion.");
			return false;
		}
		return true;
	}

	protected override void OnLogicUpdate() {
		
		// Lifting the finger ends the swipe, so the next press records a new start point.
		if (!Input.GetMouseButton(0)) {
			_hasTouched = false;
			_hasStartSwipe = false;
		}

		if (Input.GetMouseButton(0) && !_hasTouched) {
			_startSwipePos = Input.mousePosition;
			_currentSwipePos = Input.mousePosition;
			_hasTouched = true;
		}

		// Any movement at all starts the swipe, and distance and direction are then judged against
		// the press point, not the previous frame.
		if (Input.GetMouseButton(0) && _hasTouched && Input.mousePosition != _startSwipePos) {
			_hasStartSwipe = true;
			_currentSwipePos = Input.mousePosition;
		}

		if (Input.GetMouseButton(0) && _hasStartSwipe) {
			float swipeDist = Vector3.Distance(Input.mousePosition, _startSwipePos);
			Vector3 swipeDirection = Vector3.Normalize(Input.mousePosition - _startSwipePos);
			// The angle is signed (-180 to 180 from screen right), so a drag mirrored across the
			// horizontal axis fails. For example, with desiredSwipeAngle 45, a drag up-right at 30
			// degrees gives a deviation of 15 and passes, while a drag straight up at 90 gives 45
			// and fails.
			float swipeAngle = Mathf.Abs(Mathf.DeltaAngle(Mathf.Atan2(swipeDirection.y, swipeDirection.x) * Mathf.Rad2Deg, desiredSwipeAngle));

			// Example: with swipeDistance 100, a drag from (200, 200) to (280, 260) is 100 pixels
			// long at about 37 degrees. That is about 8 degrees off 45, so the step completes.
			if (swipeDist >= swipeDistance && swipeAngle < 35) {
				_hasTutorialFinished = true;
				hasLogicUpdateDone = true;
			}
		}
	}

	public override void Reset() {
		if (_indicatorTF != null) {
			GameObject.Destroy(_indicatorTF.gameObject);
		}
	}
	#endregion
}
