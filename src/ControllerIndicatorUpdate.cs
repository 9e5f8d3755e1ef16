/*
 * Moves an indicator dot so it mirrors the player's position. Each axis of the player's local
 * position is scaled from ScreenHelper's bounds into the swipe area's bounds. The result is then
 * clamped to a circle so the dot stays inside the area. A mouse press shows the dot and resets it
 * to the centre; once a second instance has started, the press also hides the hand guide and press
 * text.
 */
using UnityEngine;

public class ControllerIndicatorUpdate : MonoBehaviour 
{
	[SerializeField]
	private Transform  	_indicatorTF;

	[SerializeField]
	private GameObject  _handGuildGO;

	[SerializeField]
	private GameObject 	_pressTextGO;

	[SerializeField]
	private Animation   _handGuildAnim;

	[SerializeField]
	private UIWidget    _swipeAreaWidget;

	[SerializeField]
	private UIWidget    _indicatorWidget;

	private Transform 	targetTF;
	private float 		initX;

	private float 		minX;
	private float 		maxX;

	private float 		initY;
	private float 		minY;
	private float 		maxY;


	private float 		areaRadius;
	private float 		inidcatorRadius;


	/// <summary>
	/// Shared across instances and raised once per Start, stopping short of int.MaxValue, so clicks
	/// dismiss the guide only after a second instance has started.
	/// </summary>
	static int count = 0;
	void Start()
	{
		if ( count + 1 != int.MaxValue ) count++;
		targetTF = PlayerController.instance.transform;

		if( _swipeAreaWidget != null && _indicatorWidget != null )
		{ // clamp indicator dot to swipe area, only nec bec we're using NGUI
			areaRadius = _swipeAreaWidget.width * 0.5f;
			inidcatorRadius = _indicatorWidget.width * 0.5f;

			// This is the farthest the dot's centre may go while staying inside the area.
			maxX = areaRadius - inidcatorRadius;
			minX = -1 * maxX;

			maxY = maxX;
			minY = -1 * maxY;
		}

		ScreenHelper.Init();
	}

	void Update()
    {
		if( Input.GetMouseButtonDown(0) ) {
			ShowIndicator();
			if( count > 1 ) StopIndicatorAnimAndReset();
		}

		if( targetTF != null )
		{
			Vector3 targetTFPos = targetTF.localPosition;

			float valX = 0;
			float valY = 0;
			
			if( targetTFPos.x >= 0 ) {
				// Mathf.Lerp clamps its t to 0..1, so a player past ScreenHelper's bound pins the
				// dot to the edge; with area width 200 and dot width 40, maxX is 80, and a player
				// halfway to ScreenHelper.maxX gives 40.
				valX = Mathf.Lerp( 0, maxX, ( targetTFPos.x / ScreenHelper.maxX ) );
			}
			else {
				valX = Mathf.Lerp( 0, minX, ( targetTFPos.x / ScreenHelper.minX ) );
			}

			if( targetTFPos.y >= 0 ) {
				valY = Mathf.Lerp( 0, maxY, ( targetTFPos.y / ScreenHelper.maxY ) );
			}
			else {
				valY = Mathf.Lerp( 0, minY, ( targetTFPos.y / ScreenHelper.minY ) );
			}
			
			Vector3 newLocalPos = new Vector3( valX, valY, 0 );
			float distance = Vector3.Distance( Vector3.zero, newLocalPos );

			// Corners of the square range lie outside the circle: (80, 80) is about 113 from the
			// centre, so it is scaled back to length 80 along the same direction.
			if ( distance > areaRadius-inidcatorRadius ) {
				newLocalPos = newLocalPos.normalized * ( areaRadius-inidcatorRadius ) ;
			}
			
			// Clamp the localPosition for the indicator to fit on the custom UI widget
			// Reference:
			// http://answers.unity3d.com/questions/884808/move-a-gameobject-around-a-ring-circlecircumferenc.html            
			
			

			_indicatorTF.localPosition = newLocalPos;
		}
	}


	private void StopIndicatorAnimAndReset()
	{
		if ( _handGuildAnim != null ) {
			if ( !_handGuildAnim.enabled ) return;
			_handGuildAnim.enabled = false;
		}
		
		if ( _handGuildGO != null ) {
			_handGuildGO.SetActive(false); 
		}
		
		if ( _pressTextGO != null ) {
			_pressTextGO.SetActive(false);
		}
	}


	private void ShowIndicator()
	{
		if ( _indicatorTF != null ) {
			_indicatorTF.gameObject.SetActive(true);
			_indicatorTF.localPosition = Vector3.zero;
			_indicatorTF.localRotation = Quaternion.identity;
		}
	}

}
