/*
 * Shows the saved ending screenshot. Init registers the instance, and SetTexture loads the PNG
 * from the screenshot camera's path into the texture, or only logs a warning when nothing loads.
 */
using UnityEngine;

public class UIShareBoard : MonoBehaviour
{
	public const int NUM_GAMES_SHOWN_HIGH_SCORE = 3;

	const string SHARE_CONTENT = "{0} I survived {1} seconds in No Humanity, can you beat that?";
	static UIShareBoard _instance;

	//Variables
	[SerializeField] UITexture _screenshotTexture;

	//Methods
	public void Init()
	{
		_instance = this;
	}

	/// <summary>
	/// Needs Init to have run first, since _instance is used without a null check.
	/// </summary>
	public static void SetTexture()
	{
		Texture2D endingTexture = FileHelper.LoadPNG( ScreenshotCamera.filePathCameraScreenshot );
		if (endingTexture != null)
			_instance._screenshotTexture.mainTexture = endingTexture;
		else
			Debug.LogWarning( "UIShareBoard:SetTexture - Texture not found at " +  ScreenshotCamera.filePathCameraScreenshot );
	}

	[System.Obsolete]
	public void OnShareClick()
	{
		ShareManager.ShareDefault();
		GameAnalytics.ShowShareEndingEvent( ScoreManager.myScore );
	}
}
