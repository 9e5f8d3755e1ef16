/*
 * Drives an on-screen virtual joystick for a tvOS-connected client in a LAN game. A lazily found
 * singleton is shown and hidden through static calls, and SetOPC stores the plane whose state
 * Update checks. While the mouse button is held, each frame moves the pad knob toward the pointer
 * within a fixed radius.
 */
using UnityEngine;
using Prime31;
using EasyInput.Core;
using UnityStandardAssets.Network;

public class TVOSClientController : MonoBehaviour
{
	private static TVOSClientController _instance;

	[SerializeField] private Transform _myCenterPadTF;
	[SerializeField] private GameObject _joystickGO;
	[SerializeField] private SpriteRenderer _shipRenderer;
	private Sprite _defaultShipSprite;

	private OnlinePlaneController _myOPC = null;
	private const float PAD_MAX_DISTANCE = 1.8f;
	private TouchPhase _touchPhase = TouchPhase.TouchEnd;
	private Vector3 _touchDelta = Vector3.zero;

	public enum TouchPhase
	{
		TouchStart,
		TouchMove,
		TouchEnd
	}

	public static TVOSClientController instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<TVOSClientController>();
			}

			return _instance;
		}
	}

	public static void SetFlyerSprite( Sprite sprite )
	{
		instance._shipRenderer.sprite = (sprite!=null) ? sprite : instance._defaultShipSprite;
	}

	public static void Toggle( bool show=false )
	{
		if( instance == null )
		{
			return;
		}

		// Without a tvOS connection the controller is left as it is.
		if( !LobbyManager.isTVOSConnection )
		{
			return;
		}

		instance.gameObject.SetActive(show);

		instance.ResetTouch();

		if( show )
		{
			ToggleJoyStick(true);
		}
	}

	public static void ToggleJoyStick( bool show=true, bool endGame=false )
	{
		if( instance == null )
		{
			return;
		}

		// With a ship renderer and outside end of game, the joystick stays visible and the ship
		// tint alone marks it as enabled (white) or disabled (grey).
		if( instance._shipRenderer == null || endGame )
		{
			instance._joystickGO.SetActive(show);
		}
		else
		{
			instance._joystickGO.SetActive(true);
			instance._shipRenderer.color = show ? Color.white : Color.grey;
		}
	}

	public static void SetOPC( OnlinePlaneController opc )
	{
		if( instance == null )
		{
			return;
		}

		Toggle( true );
		instance._myOPC = opc;
	}

	void Update()
	{
		// Outside the LAN game state, or once the plane has died, the knob is held at the centre.
		if( !StateManager.Compare(State.LanGame) || instance._myOPC.myStats == OnlinePlaneController.PlaneStats.Died )
		{
			ResetTouch();
			return;
		}

		// Both pressing and releasing recentre the knob; only holding moves it.
		if( Input.GetKeyDown(KeyCode.Mouse0) )
		{
			ResetTouch();
		}
		else if( Input.GetKey(KeyCode.Mouse0) )
		{
			TouchMove( Input.mousePosition );
		}
		else if( Input.GetKeyUp(KeyCode.Mouse0) )
		{
			ResetTouch();
		}
	}

	private void ResetTouch()
	{
		_touchDelta = Vector3.zero;
		_myCenterPadTF.localPosition = Vector3.zero;
	}

	void TouchMove( Vector2 touchPos )
	{
		Vector3 deltaPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		deltaPos.z = 0;

		// Example: a pointer at world (3, 4) is 5 units from the origin, so the distance is
		// clamped to 1.8 and the knob lands at (1.08, 1.44).
		float distance = Vector3.Distance( deltaPos, Vector3.zero );
		Vector3 dir = (deltaPos - Vector3.zero).normalized;

		if( distance > PAD_MAX_DISTANCE )
		{
			distance = PAD_MAX_DISTANCE;
		}

		_myCenterPadTF.position = dir*distance;
	}
}
