/*
 * A singleton confirmation dialog. ShowAsk and Show fill the message, place the OK button, show or
 * hide Cancel and store static callbacks; OnOKClick or OnCancelClick then runs the stored callback
 * and hides the dialog. Awake must run before any static call, because those calls use _instance
 * without a null check.
 */
using UnityEngine;

public class UIConfirm : MonoBehaviour 
{
	//Variables
	public static UIConfirm _instance;
	
	//Components
	[SerializeField] UILabel _textLabel;
	
	[SerializeField] UILabel _okLabel;
	[SerializeField] Transform _okButtonTF;
	[SerializeField] Transform _cancelButtonTF;

	//Methods
	void Awake()
	{
		_instance = this;
		
		transform.localPosition = Vector3.zero;
		
		// The dialog starts inactive, and only ShowAsk or Show activates it.
		gameObject.SetActive( false );
	}
	
	void Update()
	{
		// Escape counts as OK, so it runs the OK callback even when the two-button ask dialog is
		// open.
		if (Input.GetKeyUp(KeyCode.Escape))
			OnOKClick();
	}
	
	private const float POS_X_OK_BUTTON = -75f;

	static UnityEngine.Events.UnityAction _onOKClickAction;
	static UnityEngine.Events.UnityAction _onCancelClickAction;

	public static void ShowAsk(string text, UnityEngine.Events.UnityAction onOKClick, UnityEngine.Events.UnityAction onCancelClick = null)
	{
		_instance.gameObject.SetActive( true );

		_instance._textLabel.text = StringHelper.Localize( text );
		
		Vector3 tempPos = _instance._okButtonTF.localPosition;
		// In the two-button layout OK moves 75 units left to make room for Cancel; Show puts it
		// back at x 0.
		tempPos.x = POS_X_OK_BUTTON;
		_instance._okButtonTF.localPosition = tempPos;
		
		_instance._okLabel.text = StringHelper.Localize( "OK" );
		
		_instance._cancelButtonTF.gameObject.SetActive( true );
		
		_onOKClickAction = onOKClick;
		_onCancelClickAction = onCancelClick;
	}
	
	public static void Show(string text, UnityEngine.Events.UnityAction onOKClick = null, string okText = "OK")
	{
		_instance.gameObject.SetActive( true );

		_instance._textLabel.text = StringHelper.Localize( text );
		
		Vector3 tempPos = _instance._okButtonTF.localPosition;
		tempPos.x = 0;
		_instance._okButtonTF.localPosition = tempPos;
		
		_instance._okLabel.text = StringHelper.Localize( okText );
		
		_instance._cancelButtonTF.gameObject.SetActive( false );
		
		_onOKClickAction = onOKClick;
	}

	public static void Hide()
	{
		_instance.gameObject.SetActive( false );
	}
	
	public void OnOKClick()
	{	
		// The callback runs before the dialog is deactivated, so a callback that calls Show again
		// will have its dialog hidden by the next line.
		if (_onOKClickAction != null)
			_onOKClickAction();
		
		gameObject.SetActive( false );
	}
	
	public void OnCancelClick()
	{
		if (_onCancelClickAction != null)
			_onCancelClickAction();
		
		gameObject.SetActive( false );
	}
}
