/*
 * Pop-up that shows one ad's texture, pauses the game while visible, and reports Yes or No to
 * HouseAdsManager.
 */
using UnityEngine;

public class UIHouseAd : MonoBehaviour 
{
	public HouseAdsManager houseAdsManager;
	public GameObject noButtonGO;
	public UITexture imageTexture;
	
	private HouseAdInfo houseAdInfo;

	//----------------------------------------------------
	void Update()
	{
		// Update runs only while active, so Escape acts as No only while shown.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			OnNoButtonClick();
		}
	}
	
	public void OnNoButtonClick()
	{
		Toggle(false);

		houseAdsManager.PostHouseAdsClicked(houseAdInfo.id, false);
		houseAdsManager.DoShowComplete();
	}
	
	public void OnYesButtonClick()
	{
		Toggle(false);

		if(houseAdInfo.isOpenURL)
		{
			Application.OpenURL(houseAdInfo.url);
			houseAdsManager.PostHouseAdsClicked(houseAdInfo.id);
			houseAdInfo.isClicked = true;
		}
		
		// Destroy is deferred to frame end, so the write below still persists the click flag.
		houseAdsManager.DoShowComplete();
		houseAdsManager.WriteCachedHouseAds();
	}
	
	private void Toggle(bool isShown = true)
	{
		gameObject.SetActive(isShown);

		Time.timeScale = isShown?Time.timeScale=0:Time.timeScale=1;	
	}
	
	public void UpdateHouseAd(HouseAdInfo hai)
	{
		Toggle();
		
		houseAdInfo = hai;
		imageTexture.mainTexture = hai.texture;
		
		// The No button appears only for URL ads.
		noButtonGO.SetActive(houseAdInfo.isOpenURL);
	}
}
