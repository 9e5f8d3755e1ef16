/*
 * Tracks the game's worlds: which one is active, which are owned, and which world object is live.
 * Awake fills a static dictionary from the inspector array, keyed by each entry's world. The
 * active index is read lazily from PlayerPrefs, and ChangeWorld instantiates the chosen world
 * under the ObjectsGenerator, destroying the previous one, then optionally persists the choice and
 * raises changeActiveWorldEvent. Unlocking a world refreshes the shop marker and expansion UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpansionManager : MonoBehaviour
{
	public static ExpansionManager instance;

	public static event UnityEngine.Events.UnityAction changeActiveWorldEvent;
	
	public static WorldInfo curWorldInfo;

	[SerializeField]
	private WorldInfo[] _worldInfos;
	/// <summary>
	/// Static and empty until Awake adds each inspector entry; a repeated world key makes Add
	/// throw.
	/// </summary>
	public static Dictionary<World, WorldInfo> worldInfosDict = new Dictionary<World, WorldInfo>();
	
	/// <summary>
	/// -1 means the saved value has not been loaded yet.
	/// </summary>
	private static int	_curActiveWorldIndex = -1;
	
	private const string	PREF_CURRENT_EXPANSION = "CurrentExpansion";
	
	[SerializeField]
	private bool 	_debugMode;

	public static World	curActiveWorld
	{
		get
		{
			return (World)curActiveWorldIndex;
		}
	}

	public static int curActiveWorldIndex
	{
		get
		{
			if (_curActiveWorldIndex == -1)
			{
				_curActiveWorldIndex = PlayerPrefs.GetInt(PREF_CURRENT_EXPANSION);
		
				//Safe check for current world, not to change saved value
		        if (_curActiveWorldIndex >= (int)World._LastDoNotUse)
		        {
		            // Only the in-memory index is reset, to the first world.
		            _curActiveWorldIndex = 0;
		        }
			}
	
			return _curActiveWorldIndex;
		}
		
		set
		{
			_curActiveWorldIndex = value;
			PlayerPrefs.SetInt(PREF_CURRENT_EXPANSION, value);
		}
	}
	
	public static bool hasLockedWorlds
	{
		get
		{
			// The Original world is excluded, so it counts neither as locked nor as unlocked.
			foreach(WorldInfo wi in worldInfosDict.Values)
				if(wi.world != World.Original && !wi.isOwned) return true;
	
			return false;
		}
	}
	
	public static bool hasUnlockedWorlds
	{
		get
		{
			foreach(WorldInfo wi in worldInfosDict.Values)
				if(wi.world != World.Original && wi.isOwned) return true;
	
			return false;
		}
	}
	
	void Awake()
	{
		if(_debugMode)
			Debug.Log("ExpansionManager:Awake()");
		instance = this;
		
		foreach(WorldInfo wi in _worldInfos) worldInfosDict.Add(wi.world, wi);
	}
	
	private static void CheckHideWorldsNew()
	{
		UIMainMenuButtons.ToggleExpansionShopNew(hasLockedWorlds);
	}
	
	public static void ChangeWorldToActive()
	{
		ChangeWorld(curActiveWorld);
		CheckHideWorldsNew();
	}
	
	public static WorldInfo GetWorldInfo (World world)
	{
		if (!worldInfosDict.ContainsKey(world))
		{
			Debug.LogWarning(string.Format("ExpansionManager:GetWorldInfo - world={0} not found in dict", world));
			return null;
		}

		return worldInfosDict[world];
	}
	
	public static void ChangeWorld(int worldIndex, bool doSetActive=true)
	{
		ChangeWorld((World)worldIndex, doSetActive);
	}
	
	public static void ChangeWorld(World w, bool doSetActive=true)
	{
		if(instance._debugMode)
			Debug.Log(string.Format("ExpansionManager:ChangeWorld({0},{1})", w, doSetActive));
		
		// An unknown world is ignored without a warning.
		if (!worldInfosDict.ContainsKey(w)) return;
	
	    if (curWorldInfo != null && curWorldInfo.gameObject != null) {
			// Asking for the world already loaded returns early, so doSetActive is not applied
			// either.
			if (curWorldInfo.world == w) return;
	
			curWorldInfo.QuitWorld();
	        GameObject.Destroy(curWorldInfo.gameObject); //remove old stage - incase stage contains something
	    }
	
		// Instantiates the dictionary's source object as a child of the generator; the dictionary
		// keeps the source, not this copy.
		GameObject worldGO = NGUITools.AddChild (ObjectsGenerator.instance.gameObject, worldInfosDict[w].gameObject);
		WorldInfo worldInfo = worldGO.GetComponent<WorldInfo>();
		curWorldInfo = worldInfo;
		worldInfo.EnterWorld();
		
		// Passing false shows a world without saving it or raising the change event.
		if (doSetActive)
		{
			curActiveWorldIndex = (int)w;
			if(changeActiveWorldEvent != null)
				changeActiveWorldEvent();
		}
	}
	
	public static void DoUnlock(World w)
	{
		if (!worldInfosDict.ContainsKey(w))
		{
			Debug.Log("ExpansionManager:DoUnlock - world not in dictionary");
			return;
		}
		
		// Ownership is set on the dictionary's source WorldInfo, not on the live copy held in
		// curWorldInfo.
		worldInfosDict[w].isOwned = true;
		
		CheckHideWorldsNew();
		UIExpansions.UpdateUI();
	}
}
