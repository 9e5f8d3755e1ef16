/*
 * Fetches cross-promotion ads from the game server, caches their info in PlayerPrefs and their
 * images under persistentDataPath, and picks one to show through UIHouseAd. Awake loads the cached
 * list, textures and shown ids. Start requests the server list, which replaces the cache, deletes
 * images of ads no longer listed, downloads missing images and chooses an ad. A failed request
 * falls back to the cached ads. After the ad is dismissed or skipped, the object destroys itself
 * once image loading and any click post have finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class HouseAdsManager : MonoBehaviour 
{
	// server info
	private const string PREFS_HOUSE_AD_CACHED = "HouseAdCached";
	private const string PREFS_SHOWN_HOUSE_AD_IDS = "ShownHouseAdIds";

	private const string DIR_SERVER_HOUSE_ADS = "house_ads/";
	
	// ui and debug
	[SerializeField] private UIHouseAd _uiHouseAd;
	[SerializeField] private bool _debugMode;
	
	// server
	private bool _isAllTexturesLoaded;
	private bool _isPostClickedReturned;
	
	[SerializeField]
	private string _myAppName = "No Humanity";

	// house ad info
	private State _prevState = State.MainMenu;
	static private List<HouseAdInfo> _houseAdInfos = new List<HouseAdInfo>();
	static private List<int> _shownHouseAdIds = new List<int>();

	/// <summary>
	/// Static, so it outlives this object: once Start sets it, any later instance destroys itself
	/// in Awake before reading the caches.
	/// </summary>
	static private bool isLoadedThisLaunch = false;
	
	
	// ------------------------- MonoBehaviour functions
	private bool canShowHouseAd { get { return FlyerManager.numOwned >= 10; } }
	private void Awake()
	{
		if(isLoadedThisLaunch)
		{
			Destroy(gameObject);
			return;
		}
		
		ReadCachedHouseAds();
		ReadShownHouseAdIds();
	}
	
	private void Start() 
	{
		// Start the get house ad info
		string url = "gethouseads?t=" + DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss");
		// The current time is appended so each request URL differs.
		ServerManager.Get(url, OnGetHouseAdsInfoComplete, OnGetHouseAdsInfoFail);
		
		isLoadedThisLaunch = true;
	}
	
	private void OnGetHouseAdsInfoComplete(Hashtable ht)
	{
		if(ht!=null && ServerHelper.ValidateReturnParam(ht, "GetHouseAdsInfo"))
		{
			Hashtable[] houseAdHashtables = ServerHelper.GetOrderedHashtableArray(ht);
			
			// If filtering below leaves nothing, PreloadHouseAd still runs, deleting every cached
			// image and taking the no-ad path; an empty server list instead wipes cached ads,
			// images and shown ids and shows nothing.
			if(houseAdHashtables.Length > 0)
			{
				List<HouseAdInfo> newHouseAdInfos = new List<HouseAdInfo>();
				foreach(Hashtable houseAdHashtable in houseAdHashtables)
				{
					HouseAdInfo newHouseAdInfo = new HouseAdInfo(houseAdHashtable);

					// do not show my ad
					if (newHouseAdInfo.appName == _myAppName) continue;
					// skip current ad if manually turned off
					if (!newHouseAdInfo.canShow) continue;
					
					newHouseAdInfos.Add(newHouseAdInfo);
				}
				
				PreloadHouseAd(newHouseAdInfos);
			}
			else 
			{
				ClearAll();
			}
		}
	}
	
	[ContextMenu("ClearAll")]
	private void ClearAll()
	{
		ClearCachedHouseAds();
		ClearShownedHouseAdIds();
	}
	
	private void OnGetHouseAdsInfoFail(string error)
	{
		// On fetch failure the ads cached from earlier launches are used, so an ad can still show
		// offline; no texture is loaded later.
		_isAllTexturesLoaded = true;
		StartCoroutine(ShowHouseAdCoroutine(GetFirstValidHouseAd()));
	}
	
	// ------------------------- Cached house ads
	private static string GetCachedImagePath(string imageFilename)
	{
		if(string.IsNullOrEmpty(imageFilename)) return null;
		
		string dataPath = Application.persistentDataPath;
		string basePath = Path.GetFullPath(string.IsNullOrEmpty(dataPath) ? "." : dataPath);
		string fullPath = Path.GetFullPath(Path.Combine(basePath, imageFilename));
		// The trailing separator stops a sibling such as /data/app2 from passing the prefix check.
		string baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
		
		if(!fullPath.StartsWith(baseWithSeparator, StringComparison.Ordinal)) return null;
		return fullPath;
	}
	
	/// <summary>
	/// Appends to the static list without clearing, so it relies on the once-per-launch Awake guard
	/// or a prior Clear. Entries whose file is missing get no SetTexture call here, and a file that
	/// fails to read gets a null texture.
	/// </summary>
	private void ReadCachedHouseAds()
	{
		string[] prefStrings = PlayerPrefsX.GetStringArray(PREFS_HOUSE_AD_CACHED);
		for(int i=0, imax=prefStrings.Length; i<imax; i++)
		{
			_houseAdInfos.Add(new HouseAdInfo(prefStrings[i]));
		}
		
		// Read house ad from cached
		if(_houseAdInfos.Count > 0)
		{
			for(int i=0, imax=_houseAdInfos.Count; i<imax; i++)
			{
				HouseAdInfo houseAdInfo = _houseAdInfos[i];
				string texturePath = GetCachedImagePath(houseAdInfo.imageFilename);
				if(texturePath == null || !File.Exists(texturePath)) continue;
				
				Texture2D newTex = new Texture2D(houseAdInfo.width, houseAdInfo.height, TextureFormat.RGB24, false);
				try
				{
					if(_debugMode) Debug.Log("HouseAdsManager:ReadCachedHouseAds - Reading " + texturePath);

					byte[] bytes = File.ReadAllBytes(texturePath); 
					newTex.LoadImage(bytes);
				}
				catch
				{
					newTex = null;
				}
				houseAdInfo.SetTexture(newTex);
			}
		}
	}
	
	public void WriteCachedHouseAds()
	{
		string[] newPrefString = new string[_houseAdInfos.Count];
		for(int i=0, imax=_houseAdInfos.Count; i<imax; i++)
		{
			newPrefString[i] = _houseAdInfos[i].playerPrefString;
		}	
		PlayerPrefsX.SetStringArray(PREFS_HOUSE_AD_CACHED, newPrefString);
	}
	
	[ContextMenu("ClearCachedHouseAds")]
	private void ClearCachedHouseAds()
	{
		// When this is called from editor in non-play mode, the _houseAdInfos hasn't been read.
		if(!Application.isPlaying)
		{
			_houseAdInfos.Clear();
			ReadCachedHouseAds();
		}
		
		// delete image files
		foreach(HouseAdInfo houseAdInfo in _houseAdInfos)
		{
			string path = GetCachedImagePath(houseAdInfo.imageFilename);
			if(path == null) continue;
			File.Delete(path);
			Debug.Log("Deleting house ad image at " + path);
		}
		_houseAdInfos.Clear();
		
		// delete payer prefs
		PlayerPrefs.DeleteKey(PREFS_HOUSE_AD_CACHED);
	}
	
	private void ReadShownHouseAdIds()
	{
		_shownHouseAdIds = new List<int>(PlayerPrefsX.GetIntArray(PREFS_SHOWN_HOUSE_AD_IDS));
	}
	
	private void WriteShownedHouseAdIds()
	{
		PlayerPrefsX.SetIntArray(PREFS_SHOWN_HOUSE_AD_IDS, _shownHouseAdIds.ToArray());
	}
	
	[ContextMenu("ClearShownedHouseAdIds")]
	private void ClearShownedHouseAdIds()
	{
		_shownHouseAdIds.Clear();
		PlayerPrefs.DeleteKey(PREFS_SHOWN_HOUSE_AD_IDS);
	}
	
	// ------------------------- Pops and ui controls
	public void PostHouseAdsClicked(int houseAdId, bool isOKClicked = true)
	{
		StartCoroutine(PostHouseAdsClickedCoroutine(houseAdId, isOKClicked));
	}
	
	IEnumerator PostHouseAdsClickedCoroutine(int houseAdId, bool isOKClicked = true)
	{
		string postURL = string.Format("{0}posthouseadclicked?house_ads_id={1}&ok_clicked={2}&t={3}", 
			ServerSettings.DOMAIN,
			houseAdId,
			isOKClicked?"1":"0",
			DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss"));
		
		if(_debugMode) Debug.Log("HouseAdsManager:GetHouseAdsInfo - posting " + postURL);
		WWW houseAdsPost = new WWW(postURL);
		
		yield return houseAdsPost;
		
		if(houseAdsPost.error != null)
		{
			Debug.LogWarning("PostHouseAdsClicked Error: " + houseAdsPost.error);
		}
		_isPostClickedReturned = true;
	}
	
	// ------------------------- House Ad Preload and Show
	private void PreloadHouseAd(List<HouseAdInfo> newHouseAdInfos)
	{
		if(_debugMode) Debug.Log("HouseAdsManager:PreloadHouseAd - newHouseAdInfos.Count=" + newHouseAdInfos.Count);

		// ------------------------- Sync to _houseAdInfos
		UpdateHouseAdInfos(newHouseAdInfos);
		
		// Start preloading textures
		StartCoroutine(PreloadLoadTexturesCoroutine());
		
		// Show the first valid house ad
		StartCoroutine(ShowHouseAdCoroutine(GetFirstValidHouseAd()));
	}
	
	/// <summary>
	/// Cached ads absent from the server list lose their image file. Matching ones pass their
	/// cached entry to the new info's Sync. Then the new list replaces the cache and is persisted.
	/// Ids must be unique, since Dictionary.Add throws on a repeat. Example: cached {1,2}, server
	/// {2,3}: image 1 deleted, 2 synced, 3 added.
	/// </summary>
	private void UpdateHouseAdInfos(List<HouseAdInfo> newHouseAdInfos)
	{
		// Delete outdated ads
		List<int> newIds = new List<int>();
		Dictionary<int, HouseAdInfo> newInfoMaps = new Dictionary<int, HouseAdInfo>();
		foreach(HouseAdInfo newHouseAdInfo in newHouseAdInfos)
		{
			newIds.Add(newHouseAdInfo.id);
			newInfoMaps.Add(newHouseAdInfo.id, newHouseAdInfo);
		}
		
		foreach(HouseAdInfo cachedHouseAdInfo in _houseAdInfos)
		{
			if(!newIds.Contains(cachedHouseAdInfo.id))
			{
				// delete outdated house ad textures
				string cachedPath = GetCachedImagePath(cachedHouseAdInfo.imageFilename);
				if(cachedPath != null) File.Delete(cachedPath);
			}
			else
			{
				// sync to new info
				newInfoMaps[cachedHouseAdInfo.id].Sync(cachedHouseAdInfo);
			}
		}
		
		// Update _houseAdInfos
		_houseAdInfos = newHouseAdInfos;
		
		// write house ad info locally
		WriteCachedHouseAds();
	}
	
	/// <summary>
	/// Downloads missing images one at a time in list order; existing files are read from disk. The
	/// flag is set only after the last ad, letting ShowHouseAdCoroutine tell not yet loaded from
	/// failed.
	/// </summary>
	private IEnumerator PreloadLoadTexturesCoroutine()
	{
		// check if texture exists, if not, preload them from server
		for (int i=0, imax=_houseAdInfos.Count; i<imax; i++)
		{
			HouseAdInfo hai = _houseAdInfos[i];
			
			// Texture is not stored locally, cache them
			string imagePath = GetCachedImagePath(hai.imageFilename);
			if(imagePath == null || !File.Exists(imagePath)) 
			{
				string imageUrl = ServerSettings.DOMAIN + DIR_SERVER_HOUSE_ADS + hai.imageFilename;
				WWW www = new WWW(imageUrl);
				
				if(_debugMode) Debug.Log(string.Format("Downloading {0}", imageUrl));
				
				// A failed download is not saved, so it is fetched again on the next launch; the
				// texture comes from whatever the request returned.
				yield return www;
				
				// A null path or an error skips saving but still keeps the texture for this launch.
				if(imagePath != null && www.error == null)
				{
					File.WriteAllBytes(imagePath, www.texture.EncodeToPNG());
					
					if(_debugMode) Debug.Log(string.Format("Saving to {0}", imagePath));
				}
				
				hai.SetTexture(www.texture);
			}
			else
			{
				Texture2D tex = new Texture2D(hai.width, hai.height, TextureFormat.RGB24, false);
				try
				{
					if(_debugMode) Debug.Log(string.Format("Reading {0}", imagePath));

					byte[] bytes = File.ReadAllBytes(imagePath);
					tex.LoadImage(bytes);
				}
				catch
				{
					tex = null;
				}
				hai.SetTexture(tex);
			}
		}
		
		_isAllTexturesLoaded = true;
	}
	
	/// <summary>
	/// Before any ad has been shown, the first ad wins outright. Otherwise the first match in list
	/// order wins: a one-off ad not yet shown, or a repeatable ad whose isRepeatCanShow holds and
	/// that was never clicked. Null when none qualifies.
	/// </summary>
	private HouseAdInfo GetFirstValidHouseAd()
	{
		if(_shownHouseAdIds.Count == 0 && _houseAdInfos.Count > 0) 
		{
			return _houseAdInfos[0];
		}
		
		foreach(HouseAdInfo houseAdInfo in _houseAdInfos)
		{
			if(houseAdInfo.isOneOff)
			{
				if(!_shownHouseAdIds.Contains(houseAdInfo.id))
					return houseAdInfo;
			}
			else if(houseAdInfo.isRepeatCanShow && !houseAdInfo.isClicked)
			{
				return houseAdInfo;
			}
		}
		
		return null;
	}
	
	private IEnumerator ShowHouseAdCoroutine(HouseAdInfo hai)
	{
		if(_debugMode) Debug.Log(string.Format("HouseAdsManager:ShowHouseAdCoroutine({0})", hai));

		// Bails out when ads are not allowed, no ad qualifies, or loading finished without this
		// texture. Launches are still counted and the click post is marked done, since no ad is on
		// screen to post one.
		if(!canShowHouseAd || hai == null || (_isAllTexturesLoaded && hai.texture == null))
		{
			// Update house ads
			AddHouseAdsWaited();
			_isPostClickedReturned = true;
			DoShowComplete();
			yield break;
		}
		
		while(hai.texture == null) yield return null;
		yield return null;
		
		DoShowHouseAd(hai);
	}
	
	private void DoShowHouseAd(HouseAdInfo hai)
	{
		// Mark Shown
		hai.numLaunchesWaited = 0;
		_shownHouseAdIds.Add(hai.id);
		WriteShownedHouseAdIds();
		
		// Update house ads
		AddHouseAdsWaited();
		
		// show
		_uiHouseAd.UpdateHouseAd(hai);
		
		// Without a URL the Yes button posts nothing, so there is no click request to wait for.
		if(!hai.isOpenURL) _isPostClickedReturned = true;
		
		_prevState = StateManager.curState;
		StateManager.Set(State.HouseAd);
	}
	
	private void AddHouseAdsWaited()
	{
		foreach(HouseAdInfo hai in _houseAdInfos)
		{
			hai.numLaunchesWaited++;
		}
		
		WriteCachedHouseAds();
	}
	
	/// <summary>
	/// Called by the UI after dismissal and by the bail path. Destruction waits for both flags,
	/// retrying every second through WaitToDestroyCoroutine. The state is restored only while it is
	/// still HouseAd, so repeated calls change nothing more.
	/// </summary>
	public void DoShowComplete()
	{
		if(_debugMode) Debug.Log("HouseAdsManager:DoShowComplete()");

		if(_isAllTexturesLoaded && _isPostClickedReturned)
		{
			Destroy(gameObject);
		}
		else
		{
			StartCoroutine(WaitToDestroyCoroutine());
		}
		
		// Restore State
		if(StateManager.Compare(State.HouseAd))
		{
			StateManager.Set(_prevState);
		}
	}

	private IEnumerator WaitToDestroyCoroutine()
	{
		yield return new WaitForSeconds(1f);
		
		DoShowComplete();
	}
}
