using System.Collections;
using UnityEngine;

using EasyInput.Core;


// Slider object doesn't disable/enable as game start/running/end
// so need to enable/disable this handler script to enable/disable movement input.
public class TVOSInputSliderHandler : MonoBehaviour 
{
	/// <summary>
	/// Multiplier for the arrow pulse: an arrow grows to 125% of its normal scale for 0.15 seconds
	/// after each step.
	/// </summary>
	const float ARROW_SCALE_SIZE = 1.25f;

	[SerializeField]
	private GameObject 	_mySliderGO;

	[SerializeField]
	private Transform 	_rightArrowTf;

	[SerializeField]
	private Transform 	_leftArrowTf;


	private UISlider 	_nguiSlider;

	private UnityEngine.UI.Slider 	_uiSlider;

	private float 	_horizontal;
	private bool 	_isActive;

	[SerializeField]
	protected float _maxDragDistance = 0.4f;

	[Range(0,1f)]
	public float sliderIncrementSize = 0.1f;

	/// <summary>
	/// EasyInputConstants.NOT_TOUCHING is a sentinel value meaning no finger is currently down.
	/// </summary>
	private Vector2 _lastFrameTouch = EasyInputConstants.NOT_TOUCHING;
	private Vector2 _lastTouchPos = Vector2.zero;
	// Tracks the user's last touch position so a user can hold the MouseDown and move the slider left/right continuously.



	private void Awake()
	{
		Destroy( this );
		if( _mySliderGO == null ) return;

		_nguiSlider = _mySliderGO.GetComponent<UISlider>();
		_uiSlider = _mySliderGO.GetComponent<UnityEngine.UI.Slider>();
	}


	void OnEnable()
	{
		StartCoroutine( SetEventListenerCoroutine() );
	}


	// [Note]
	// Delay desired code to be executed at the end of the frame.
	private IEnumerator SetEventListenerCoroutine()
	{
		// Subscribing waits until the end of the frame. Unsubscribing in OnDisable happens
		// immediately.
		yield return new WaitForEndOfFrame();
		EasyInputHelper.On_TouchStart += OnTouchStart;
		EasyInputHelper.On_Touch += OnTouch;
		EasyInputHelper.On_TouchEnd += OnTouchEnd;
	}


	/// <summary>
	/// Records the anchor position. Later drags are measured from this point.
	/// </summary>
	private void OnTouchStart( InputTouch touch )
	{
		if( !_isActive ) return;
		_lastTouchPos = touch.currentTouchPosition;
	}

	private void OnTouch( InputTouch touch )
	{
		if( !_isActive ) return;
		// If the touch began while this handler was inactive, the anchor is still the sentinel.
		// The first move sets the anchor and produces no step.
		if( _lastTouchPos == EasyInputConstants.NOT_TOUCHING ) {
			_lastTouchPos = touch.currentTouchPosition;
			return;
		}
		
		Vector2 touchPos = touch.currentTouchPosition;
		float deltaX = Mathf.Abs( touchPos.x - _lastTouchPos.x );
		
		// 如果水平滑動太小，則忽略此次滑動訊息
		if( deltaX < _maxDragDistance ) {
			return;
		}

		if( touchPos.x > _lastTouchPos.x ) {
			touch.swipeType = EasyInputConstants.SWIPE_TYPE.Right;
		}
		else {
			touch.swipeType = EasyInputConstants.SWIPE_TYPE.Left;
		}
		SwipeEventHandler( touch );
		// The anchor moves only after a step fires. Holding and dragging another 0.4 therefore
		// fires the next step.
		_lastTouchPos = touch.currentTouchPosition;
	}

	private void OnTouchEnd( InputTouch touch )
	{
		// The anchor returns to the sentinel so the next touch does not step relative to an old
		// position.
		_lastTouchPos = EasyInputConstants.NOT_TOUCHING;
	}
	// By monitoring the OnTouchStart and OnTouch events, a user can continuously hold the MouseDown
	// and push it to either side to adjust the slider continuously.



	public void ToggleActive( bool isActive = true )
	{
		_isActive = isActive;
	}
	

	private void SwipeEventHandler( InputTouch inputTouch )
	{
		if( !_isActive ) return;
		// [CareerTVOS] Apple TV triggers SwipeEvents with the Touchpad's X/Y axes.
		// Let's ignore Up/Down SwipeEvent to prevent double-trigger events while swiping Up/Down on Pad.
		if( inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Up || inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Down )
			return;

		if( inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right ) {
			if( _nguiSlider != null ) {
				// The NGUI slider value is a fraction, so it moves by sliderIncrementSize. The
				// Unity UI slider moves one unit in its own range.
				_nguiSlider.value += sliderIncrementSize;
			}
			else if( _uiSlider != null ) {
				_uiSlider.value += 1;
			}
			ScaleArrow( _rightArrowTf );
		}
		else {
			if( _nguiSlider != null ) {
				_nguiSlider.value -= sliderIncrementSize;
			}
			else if( _uiSlider != null ) {
				_uiSlider.value -= 1;
			}
			ScaleArrow( _leftArrowTf ); 
		}
	
	}


	private void ScaleArrow( Transform arrowTf )
	{
		if( _rightArrowTf == null || _leftArrowTf == null ) return;
		// Stops any pulse still running and resets both arrows. This way only one arrow is
		// enlarged at a time.
		StopAllCoroutines();
		_rightArrowTf.localScale = Vector3.one;
		_leftArrowTf.localScale = Vector3.one;
		StartCoroutine( ScaleArrowCoroutine( arrowTf ) );
	}


	private IEnumerator ScaleArrowCoroutine( Transform arrowTf  )
	{
		arrowTf.localScale = Vector3.one * ARROW_SCALE_SIZE;
		yield return new WaitForSeconds( 0.15f );
		arrowTf.localScale = Vector3.one;
	}


	void OnDisable()
	{
		// These must match the three subscriptions made in SetEventListenerCoroutine.
		EasyInputHelper.On_TouchStart 	-= OnTouchStart;
		EasyInputHelper.On_Touch 		-= OnTouch;
		EasyInputHelper.On_TouchEnd 	-= OnTouchEnd;
	}

}
