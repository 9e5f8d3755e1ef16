/*
 * Counts kills per killer type in PlayerPrefs. Awake fills a fixed id-to-name table and creates
 * one StatsItem per id, and each item loads or writes its record and registers itself in
 * statsItemsDict. UpdateKillerStats then resolves the killer's id and increments both its counter
 * and the catch-all "Any" counter with id 9.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsManager : MonoBehaviour {

    public static readonly string PREF_STATS_KEY = "StatKey";
    
    /// <summary>
    /// Ids 0 to 9 map to killer names; the static table is filled once per run, guarded by _isInit,
    /// because Dictionary.Add throws on a key that is already present.
    /// </summary>
    private static Dictionary<int, string> STATS_DICT = new Dictionary<int, string>();
    
    public static Dictionary<int, StatsItem> statsItemsDict = new Dictionary<int, StatsItem>();
    
    private static StatsManager _instance;
    
    private const string PREF_BULLET_KILL_COUNT = "BulletKillCount";
    private const string PREF_LASER_KILL_COUN = "LaserKillCount";

    private static bool _isInit = false;
    
    void Awake() {
        if (_isInit)
            return;

        STATS_DICT.Add(0, "Bullet");
        STATS_DICT.Add(1, "Laser");
        STATS_DICT.Add(2, "Dinosaur");
        STATS_DICT.Add(3, "Dandelion");
        STATS_DICT.Add(4, "GiantHand");
        STATS_DICT.Add(5, "Octopus");
        STATS_DICT.Add(6, "OperaHouse");
        STATS_DICT.Add(7, "PunkBoy");
        STATS_DICT.Add(8, "EyeBall");
        STATS_DICT.Add(9, "Any");

        LoadStats();
    }

    private void LoadStats() {
		if (_isInit)
			return;
		
		_isInit = true;
		
        // Creates one item per table entry, ids 0 to 9; the items stay reachable only through the
        // registration in their own Load.
        for (int i = 0, count = STATS_DICT.Count; i < count; i++) {
            new StatsItem(i);
        }
    }
    
    public static void UpdateKillerStats(GameObject killerGO) {
        
        int killerId = -1;
		
        Debug.Log(killerGO.name);

        // Bullets are identified by tag and get id 0 without updating the killer name label; other
        // objects count only if they carry a KillerScript, whose killerId must be a key of the
        // table.
        if (killerGO.CompareTag("Bullet")) {
            killerId = 0;
        }
		else {
        	KillerScript killerScript = killerGO.GetComponent<KillerScript>();
			
        	if (killerScript != null) {
            	killerId = killerScript.killerId;
            	UISidePanels.UpdateKillerLabel(STATS_DICT[killerScript.killerId]);
        	}
		}

        if (killerId < 0) return;

        statsItemsDict[killerId].UpdateStat();
        UISidePanels.UpdateKillerCountLabel(killerId);

        // Every counted kill also increments id 9, the Any total.
        statsItemsDict[9].UpdateStat();
        UISidePanels.UpdateKillerCountLabel(9);
    } // UpdateKillerStats()

    public static StatsManager instance {
        get {
            if (_instance == null) _instance = FindObjectOfType<StatsManager>();
            
            return _instance;
        }
    }
} // class

/// <summary>
/// One saved counter, stored under StatKey plus its id as "id|name|world|value"; a fresh item for
/// id 3 has no name or world and is written as "3|||0".
/// </summary>
public class StatsItem {
    
    public int statsID {get; private set;}
    public string statsName {get; private set;}
    public string worldType {get; private set;}
    
    public int statsValue {get; private set;}
    
    
    public StatsItem (int id) {
        Load(id);
    }
    
    public void Load (int id) {
        string key = StatsManager.PREF_STATS_KEY + id;
        
        if (PlayerPrefs.HasKey(key)) {
        	SetData(PlayerPrefs.GetString(key));
        }
		else {
	        statsID = id;
	        statsValue = 0;
	        Write();
        }	

        // Registration uses the id read from the stored record; calling Load twice for one id
        // throws because the key is already in statsItemsDict.
        StatsManager.statsItemsDict.Add(statsID, this);
    }
    
    private void SetData(string statsRawData) {
        string[] fields = DatabaseHelper.GetStringArrayBy(statsRawData);
        // Fields are read by position, in the order playerPrefsData writes them.
        statsID = DatabaseHelper.GetInt(fields[0]);
        statsName = fields[1];
        worldType = fields[2];
        statsValue = DatabaseHelper.GetInt(fields[3]);
    }
    
    private string playerPrefsData {
        get { 
            string splitChar = "|";
            return statsID + splitChar + statsName + splitChar + worldType + splitChar + statsValue;
        }
    }
    
    public void UpdateStat(int value = 1) {
        statsValue += value;
        Write();
    }
    
    public void Write() {
        PlayerPrefs.SetString (StatsManager.PREF_STATS_KEY + statsID, playerPrefsData);
    }
}
