/*
 * Emotion overlay reached through a static singleton: a toggle button opens a panel of six
 * buttons, and each button sends its index as an RPC from the local player's plane, then collapses
 * the panel. GetEmotionSprite maps an index to a sprite.
 */
using UnityEngine;

public class UIEmotions : MonoBehaviour
{
	private static UIEmotions _instance;
	public static int numEmptions = 0;
	public Sprite[] emotionSprites;

	[SerializeField]
	private GameObject _emotionButtonGO;
	[SerializeField]
	private GameObject _emotionPanelGO;

	private void Awake()
	{
		_instance = this;
		// Hidden at Awake, so the overlay stays inactive until Show is called.
		Hide();
	}

	public static Sprite GetEmotionSprite( int spriteId )
	{
		// Ids at or past the array length return null instead of throwing.
		if( spriteId >= _instance.emotionSprites.Length )
		{
			return null;
		}
		
		return _instance.emotionSprites[ spriteId ];
	}

	public static void Show()
	{
		if( _instance == null || _instance.gameObject == null )
			return;

		_instance.gameObject.SetActive( true );
		// Each Show starts in the collapsed state, with only the button visible.
		_instance.HideEmotionPanel();
	}

	public static void Hide()
	{
		if( _instance == null || _instance.gameObject == null )
			return;
		
		_instance.gameObject.SetActive( false );
	}

	private void ShowEmotionPanel()
	{
		_emotionButtonGO.SetActive( false );
		_emotionPanelGO.SetActive( true );
	}

	private void HideEmotionPanel()
	{
		_emotionButtonGO.SetActive( true );
		_emotionPanelGO.SetActive( false );
	}
	
	private void ShowEmotion( int emotionIndex )
	{
		// Both match managers are checked independently, so if both exist the emotion is sent
		// through each.
		if( MasterServerMatch.instance != null )
		{
			MasterServerMatch.instance.myPlane.msEmotion.RPCShowEmotion( emotionIndex );
		}

		if( QuickOnlineGameManager.instance != null )
		{
			QuickOnlineGameManager.instance.myPlane.msEmotion.RPCShowEmotion( emotionIndex );
		}
		
		HideEmotionPanel();
	}

	#region NGUI Event Listener
	public void OnEmotionButtonClick()
	{
		if( _emotionPanelGO.activeSelf )
		{
			HideEmotionPanel();
		}
		else
		{
			ShowEmotionPanel();
		}
	}

	public void OnEmotion0Click()
	{
		ShowEmotion( 0 );
	}

	public void OnEmotion1Click()
	{
		ShowEmotion( 1 );
	}

	public void OnEmotion2Click()
	{
		ShowEmotion( 2 );
	}

	public void OnEmotion3Click()
	{
		ShowEmotion( 3 );
	}

	public void OnEmotion4Click()
	{
		ShowEmotion( 4 );
	}

	public void OnEmotion5Click()
	{
		ShowEmotion( 5 );
	}
	#endregion
}
