/*
 * Holds per-world settings and persistence. Ownership is an int list in GameSaveManager, with
 * Original always owned, and the props preference is a per-world PlayerPrefs key. EnterWorld
 * copies this world's event animations, timing, laser spawner and rotation flag into the
 * ObjectsGenerator singleton and adds the props child, which QuitWorld removes. Bosses found under
 * this object are registered at Start.
 */
using UnityEngine;
using System;

public class WorldInfo : MonoBehaviour
{
	#region Constants
	private const string PREF_EXPANSION_PROPS_ENABLED = "ExpansionPropsEnabled";
	private const string GAMESAVE_OWNED_EXPANSIONS = "ownedExpansions";

	// Deprecated by using Easy Save Framework
	private const string PREF_WORLD_UNLOCKED = "WorldUnlocked";
	#endregion
	
	#region Public Variables
	public World world;

	public Animation[] eventsAnimations;
	public LaserSpawner laserSpawner;

	public float intervalEvents = 6f;

	public int difficultyRating = 3;
	
	public GameObject propsPrefab;

	public bool rotateWorld;
	#endregion
	
	#region Public Properties
	public bool isOwned
	{
		get
		{
			if (world == World.Original)
				return true;
			return GameSaveManager.GetIntList (GAMESAVE_OWNED_EXPANSIONS).Contains ((int)world);
		}

		set
		{
			if (value == true)
				GameSaveManager.AddIntList (GAMESAVE_OWNED_EXPANSIONS, (int)world);
			else
				GameSaveManager.RemoveIntList (GAMESAVE_OWNED_EXPANSIONS, (int)world);
		}
	}

	public bool isPropsEnabled
	{
		get
		{
			// True only when a props prefab is set. A missing key counts as enabled, so props show
			// by default until the player turns them off.
			return
				propsPrefab != null &&
					(
						!PlayerPrefs.HasKey(PREF_EXPANSION_PROPS_ENABLED + world) ||
						PlayerPrefs.GetInt(PREF_EXPANSION_PROPS_ENABLED + world) == 1
					);
		}

		set
		{ PlayerPrefs.SetInt(PREF_EXPANSION_PROPS_ENABLED + world, value ? 1 : 0); }
	}
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Migrate old data from PreferenceManager to Using Easy Save Framework
	/// </summary>
	public void MigrateOldData()
	{
		// Moves a legacy unlocked flag into the save list and deletes the key whether or not it
		// was 1, so each world migrates at most once.
		if (PlayerPrefs.HasKey(PREF_WORLD_UNLOCKED + world))
		{
			if (PlayerPrefs.GetInt(PREF_WORLD_UNLOCKED + world) == 1)
				isOwned = true;
			
			PlayerPrefs.DeleteKey(PREF_WORLD_UNLOCKED + world);
		}
	}
	#endregion
	
	#region Private Variables
	private BossHandler[] _bosses;
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		_bosses = GetComponentsInChildren<BossHandler>();
	}
	
	private void Start()
	{
		// Awake gathers the bosses before any Start runs, so they are ready to register here.
		ObjectsGenerator.AddBosses(_bosses);
	}
	#endregion

	#region Public Methods
	public void QuitWorld()
	{
		if (isPropsEnabled)
			ToggleProps(false);
	}
	
	public void EnterWorld()
	{
		if (ObjectsGenerator.instance == null)
			return;

		ObjectsGenerator.instance.eventsAnimations = eventsAnimations;
		ObjectsGenerator.instance.laserSpawner = laserSpawner;
		ObjectsGenerator.instance.intervalEvents = intervalEvents;

		if (laserSpawner != null)
			ObjectsGenerator.SetLaserBurstDalay(laserSpawner.burstDelay);
		else
			ObjectsGenerator.ResetLaserBurstDalay();

		// Rotation is switched per world on the component found on the "Bullet" pool.
		RotateMachine rotateMachine = PathologicalGames.PoolManager.Pools["Bullet"].GetComponent<RotateMachine>();
		if (rotateMachine != null)
			rotateMachine.enabled = rotateWorld;

		if (isPropsEnabled)
			ToggleProps(true);
	}
	
	public void ToggleEnableProps()
	{
		// Flips the stored flag, then reads it back. Without a props prefab the getter stays
		// false, so the props are removed rather than shown.
		isPropsEnabled = !isPropsEnabled;
		ToggleProps(isPropsEnabled);
	}
	
	private void ToggleProps(bool isShown = true)
	{
		// Looking up the child named "Props" keeps a second copy from being added and lets
		// QuitWorld find the one to destroy.
		Transform propsTransform = ObjectsGenerator.instance.transform.Find("Props");
		if (isShown && propsTransform == null)
		{
			GameObject props = NGUITools.AddChild(ObjectsGenerator.instance.gameObject, propsPrefab);
			props.name = "Props";
		}
		else if (!isShown && propsTransform != null)
			Destroy(propsTransform.gameObject);
	}
	#endregion
	
	#region Public Variables
	public static int GetCoinCost(World w)
	{
		// BigBang uses the tier 2 cost; every other world, Original included, uses tier 1.
		return w == World.BigBang ? Constants.COINS_COST_EXPANSION_TIER_2 : Constants.COINS_COST_EXPANSION_TIER_1;
	}
	#endregion

	#region Override Functions
	public override string ToString()
	{ return string.Format("[WorldInfo - world={0}, isUnlocked={1}]", world, isOwned); }
	#endregion
}
