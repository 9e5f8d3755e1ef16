/*
 * Keeps ServerGameSave and LocalGameSave in memory, reads and writes their public fields by name
 * through reflection, and stores each as a BinaryFormatter file under persistentDataPath. Load
 * reads one file into the matching static instance, and Save writes both on pause and on quit.
 * Setters on the server save also upload it as a Play Games snapshot, limited to one upload per 30
 * seconds under AutoSync. After sign-in the snapshot is downloaded and merged into the server
 * save, and listeners are told when that merge succeeds.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using Prime31;

public class GameSaveManager : MonoBehaviour
{
	/** Events */
	public static event UnityAction onDownloadedServerGameSaveEvent;
	/// <summary>
	/// Raised right after the event above, and only when GameManager.isNewInstall was true as the
	/// snapshot arrived.
	/// </summary>
	public static event UnityAction onDownloadedServerGameSaveOnNewInstallEvent;

	/** Public properties */
	public static GameSaveManager instance {
		get {
			// Lazily creates a host object that survives scene loads; Awake on the new component
			// also assigns _instance.
			if (_instance == null) {
				GameObject go = new GameObject ("GameSaveManager");
				_instance = go.AddComponent<GameSaveManager>();
				DontDestroyOnLoad (go);
			}
			return _instance;
		}
	}
	public static string serverGameSaveFilePath {
		get {
			return Application.persistentDataPath + "/" + FILENAME_SERVER_GAME_SAVE;
		}
	}
	public static string localGameSaveFilePath {
		get {
			return Application.persistentDataPath + "/" + FILENAME_LOCAL_GAME_SAVE;
		}
	}

	/** Private properties */
	private const string FILENAME_SERVER_GAME_SAVE = "Physics.dat";
	private const string FILENAME_LOCAL_GAME_SAVE = "Graphics.dat";
	private const string SNAPSHOT_NAME = "GameSave";
	private static GameSaveManager _instance;
	private static bool isInitialized;

	/** Inspector properties */
	[SerializeField]
	private bool _debugMode;

	/** Unity messages */
	private void Awake () 
	{
		// Each woken manager adds its own handlers, so sign-in, snapshot load and save results
		// reach only managers that have run Awake.
		_instance = this;
		GPGManager.authenticationSucceededEvent += OnAuthenticationSucceeded;
		GPGManager.loadSnapshotSucceededEvent += OnLoadSnapshotSucceeded;
		GPGManager.saveSnapshotSucceededEvent += OnSaveSnapshotSucceeded;
		GPGManager.saveSnapshotFailedEvent += OnSaveSnapshotFailed;
	}
	
	private void Start () 
	{
		isInitialized = true;
	}
	
	/** Public methods */
	public static object GetObject(string key, object defaultValue, bool isServerGameSave){
		try{
			Type gameSaveType = isServerGameSave ? typeof(ServerGameSave) : typeof(LocalGameSave);
			// key must exactly match a public instance field of the chosen save class; for an
			// unknown name GetField returns null, GetValue throws, and defaultValue is returned.
			FieldInfo info = gameSaveType.GetField(key);
			// Reading .instance first loads the save from disk if it is not in memory yet.
			return info.GetValue(isServerGameSave ? ServerGameSave.instance as object : LocalGameSave.instance as object);
		}catch(Exception e){
			Debug.LogWarning(string.Format("GameSaveManager:GetObject - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Uses the same lookup as GetObject; a wrong key or a value of the wrong type is logged and
	/// leaves the save unchanged. Only a successful write to the server save triggers SaveOnline.
	/// </summary>
	private static void SetObject(string key, object value, bool isServerGameSave, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync){
		try{
			Type gameSaveType = isServerGameSave ? typeof(ServerGameSave) : typeof(LocalGameSave);
			FieldInfo info = gameSaveType.GetField(key);
			info.SetValue(isServerGameSave ? ServerGameSave.instance as object : LocalGameSave.instance as object, value);
			if(isServerGameSave){
				instance.SaveOnline(syncBehaviour);
			}
		}catch(Exception e){
			Debug.LogWarning(string.Format("GameSaveManager:SetObject - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
		}
	}

	public static bool GetBool(string key, bool defaultValue = false, bool isServerGameSave = true) {
		// If the field exists but is not a bool, the cast throws, and nothing here catches it.
		return (bool)GetObject(key, defaultValue, isServerGameSave);
	}
	
	public static void SetBool(string key, bool value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		SetObject(key, value, isServerGameSave, syncBehaviour);
	}
	
	public static int GetInt(string key, int defaultValue = 0, bool isServerGameSave = true) {
		return (int)GetObject(key, defaultValue, isServerGameSave);
	}
	
	public static void SetInt(string key, int value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		SetObject(key, value, isServerGameSave, syncBehaviour);
	}
	
	public static void IncrementInt(string key, int value = 1, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		// GetInt returns 0 for an unknown key, and the following SetInt then fails and only logs,
		// so only existing int fields change.
		SetInt(key, GetInt(key, 0, isServerGameSave) + value, isServerGameSave, syncBehaviour);
	}
	
	public static string GetString(string key, string defaultValue = "", bool isServerGameSave = true) {
		return (string)GetObject(key, defaultValue, isServerGameSave);
	}
	
	public static void SetString(string key, string value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		SetObject(key, value, isServerGameSave, syncBehaviour);
	}

	public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime), bool isServerGameSave = true) {
		return (DateTime)GetObject(key, defaultValue, isServerGameSave);
	}
	public static void SetDateTime(string key, DateTime value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		SetObject(key, value, isServerGameSave, syncBehaviour);
	}
	
	public static List<int> GetIntList(string key, int defaultValue = 0, int defaultSize = 0, bool isServerGameSave = true) {
		// A null field or an unknown key gives defaultSize copies of defaultValue, e.g. (5, 3)
		// gives [5, 5, 5]. An existing list is returned as the save's own object, so edits to it
		// change the save in memory even without SetIntList.
		List<int> list = (List<int>) GetObject(key, null, isServerGameSave);
		if(list == null){
			list = new List<int>();
			for(int i = 0 ; i < defaultSize ; i++){
				list.Add(defaultValue);
			}
		}
		return list;
	}

	public static void SetIntList(string key, List<int> value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		SetObject(key, value, isServerGameSave, syncBehaviour);
	}
	
	public static void AddIntList(string key, int value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync){
		try{
			List<int> currentList = GetIntList(key, 0, 0, isServerGameSave);
			// Values stay unique; adding one that is already present neither writes nor syncs.
			if(!currentList.Contains(value)){
				currentList.Add(value);
				SetIntList(key, currentList, isServerGameSave, syncBehaviour);
			}
		}catch(Exception e){
			Debug.LogWarning(string.Format("GameSaveManager:AddIntList - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
		}
	}
	
	public static void RemoveIntList(string key, int value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync){
		try{
			List<int> currentList = GetIntList(key, 0, 0, isServerGameSave);
			if(currentList.Contains(value)){
				currentList.Remove(value);
				SetIntList(key, currentList, isServerGameSave, syncBehaviour);
			}
		}catch(Exception e){
			Debug.LogWarning(string.Format("GameSaveManager:RemoveIntList - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
		}
	}

	public static Dictionary<int, int> GetIntDictionary(string key, int defaultValue = 0, int defaultSize = 0, bool isServerGameSave = true) {
		// Unlike the list, default entries are keyed 1 to defaultSize, e.g. size 3 gives {1:v,
		// 2:v, 3:v}.
		Dictionary<int, int> dict = (Dictionary<int, int>) GetObject(key, null, isServerGameSave);
		if(dict == null){
			dict = new Dictionary<int, int>();
			for(int i = 1 ; i <= defaultSize ; i++){
				dict.Add(i, defaultValue);
			}
		}
		return dict;
	}

	public static void SetIntDictionary(string key, Dictionary<int, int> value, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync) {
		SetObject(key, value, isServerGameSave, syncBehaviour);
	}

	public static void AddIntDictionary(string key, int dictKey, int dictValue, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync){
		try{
			Dictionary<int, int> currentDictionary = GetIntDictionary(key, 0, 0, isServerGameSave);
			// An existing key is overwritten, and the save is written and synced even when the
			// value is unchanged.
			if(currentDictionary.ContainsKey(dictKey)){
				currentDictionary[dictKey] = dictValue;
			}else{
				currentDictionary.Add(dictKey, dictValue);
			}
			SetIntDictionary(key, currentDictionary, isServerGameSave, syncBehaviour);
		}catch(Exception e){
			Debug.LogWarning(string.Format("GameSaveManager:AddIntDictionary - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
		}
	}

	public static void RemoveIntDictionary(string key, int dictKey, bool isServerGameSave = true, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync){
		try{
			Dictionary<int, int> currentDictionary = GetIntDictionary(key, 0, 0, isServerGameSave);
			if(currentDictionary.ContainsKey(dictKey)){
				currentDictionary.Remove(dictKey);
				SetIntDictionary(key, currentDictionary, isServerGameSave, syncBehaviour);
			}
		}catch(Exception e){
			Debug.LogWarning(string.Format("GameSaveManager:RemoveIntDictionary - Cannot find key={0}, isServerGameSave={1}, error={2}", key, isServerGameSave, e));
		}
	}

	public static void Load(bool isServerGameSave = true){
		bool isFileExisted = false;
		// Only the chosen file is read; the other static instance is left as it is.
		string filePath = isServerGameSave ? serverGameSaveFilePath : localGameSaveFilePath;
		isFileExisted = File.Exists(filePath);
		if(isFileExisted){
			BinaryFormatter bf = new BinaryFormatter();
			// An unexpected type or corrupt data throws out of Load before the assignment, so the
			// instance keeps its previous value.
			bf.Binder = new GameSaveSerializationBinder();
			// The file was just found to exist, so OpenOrCreate opens it; an empty file yields a
			// fresh save instead of a deserialize error.
			using (FileStream fs = File.Open(filePath, FileMode.OpenOrCreate)) {
				if(isServerGameSave){
					if(fs.Length == 0){
						ServerGameSave.instance = new ServerGameSave();
					}else{
						ServerGameSave.instance = (ServerGameSave) bf.Deserialize(fs);
					}
					Debug.Log ("GameSaveManager:Load - ServerGameSave="+ServerGameSave.instance);
				}else{
					if(fs.Length == 0){
						LocalGameSave.instance = new LocalGameSave();
					}else{
						LocalGameSave.instance = (LocalGameSave) bf.Deserialize(fs);
					}
					Debug.Log ("GameSaveManager:Load - LocalGameSave="+LocalGameSave.instance);
				}
			}
		} else {
			Debug.Log (string.Format("GameSaveManager:Load({0}) - Create new", isServerGameSave));
			if (isServerGameSave) {
				ServerGameSave.instance = new ServerGameSave ();
			} else {
				LocalGameSave.instance = new LocalGameSave ();
			}	
		}
		// Validate runs on loaded and new saves alike, filling fields a deserialized save may hold
		// as null.
		if (isServerGameSave) {
			ServerGameSave.instance.Validate();
		} else {
			LocalGameSave.instance.Validate();
		}
	}
	
	/// <summary>
	/// Both instance getters are read, so a save that is not yet in memory is loaded from its file
	/// before being written back.
	/// </summary>
	public static void Save(){
		// Reading instance creates the manager object if none exists.
		if (instance._debugMode) {
			Debug.Log (string.Format("GameSaveManager:Save - server={0}, local={1}", ServerGameSave.instance, LocalGameSave.instance));
		}
		BinaryFormatter bf = new BinaryFormatter();
		FileStream fs;
		// Create truncates, so a shorter new save leaves no old trailing bytes after the
		// serialized data.
		using (fs = File.Open(serverGameSaveFilePath, FileMode.Create)){
			bf.Serialize (fs, ServerGameSave.instance);
		}
		using (fs = File.Open(localGameSaveFilePath, FileMode.Create)){
			bf.Serialize (fs, LocalGameSave.instance);
		}
	}

	/** GameSaver Events */
	private void OnAuthenticationSucceeded (string param){
		if (instance._debugMode) {
			Debug.Log ("GameSaveManager:OnAuthenticationSucceeded()");
		}
		// Sign-in starts the snapshot download; the merge happens in OnLoadSnapshotSucceeded.
		PlayGameServices.loadSnapshot (SNAPSHOT_NAME);
	}
	
	private void OnLoadSnapshotSucceeded (GPGSnapshot snapshot){
		if (instance._debugMode) {
			Debug.Log ("GameSaveManager:OnLoadSnapshotSucceeded()");
		}
		// Read before merging, because it decides whether the new-install event also fires.
		bool isNewInstall = GameManager.isNewInstall;
		// Merge returns false for empty or unreadable snapshot data, and then neither event fires.
		// The merged result is not written to disk here; Save does that on pause or quit.
		if(ServerGameSave.instance.Merge (snapshot.snapshotData)){
			if(onDownloadedServerGameSaveEvent != null){
				onDownloadedServerGameSaveEvent();
			}
			if(isNewInstall && onDownloadedServerGameSaveOnNewInstallEvent != null){
				onDownloadedServerGameSaveOnNewInstallEvent();
			}
		}
	}
	
	private void DoSaveOnline(){
		// Uploads the whole server save, labeled with the local time in yyMMdd-HHmmss form; on
		// conflict the most recently modified snapshot wins.
		PlayGameServices.saveSnapshot (SNAPSHOT_NAME, true, ServerGameSave.instance.ToBytes (), StringHelper.Localize("Game save on {0}", System.DateTime.Now.ToString("yyMMdd-HHmmss")), GPGSnapshotConflictPolicy.MostRecentlyModified);
	}

	private void OnSaveSnapshotSucceeded () {
		if (_debugMode) {
			Debug.Log ("OnSaveSnapshotSucceeded");
		}
	}
	
	private void OnSaveSnapshotFailed (string error) {
		if (_debugMode) {
			Debug.Log ("OnSaveSnapshotFailed: " + error);
		}
	}
	
	/// <summary>
	/// Starting at -10 still throttles the first 20 seconds of play: at unscaledTime 5 the gap is
	/// 15, so an AutoSync save waits 15 seconds.
	/// </summary>
	private static float lastSaveOnlineTime = -10;
	/// <summary>
	/// Holds the one pending delayed upload so that a newer request can cancel it.
	/// </summary>
	private static IEnumerator waitAndSaveOnlineCoroutine;
	/// <summary>
	/// After the wait, which counts scaled time, SaveOnline runs again with the same behaviour and
	/// repeats the sign-in and throttle checks.
	/// </summary>
	private IEnumerator WaitAndSaveOnlineCoroutine(int waitSeconds, SyncBehaviour syncBehaviour){
		yield return new WaitForSeconds (waitSeconds);
		SaveOnline ( syncBehaviour);
	}
	
	private void SaveOnline(SyncBehaviour syncBehaviour){
		// NoSync changes only memory; nothing is uploaded.
		if (syncBehaviour == SyncBehaviour.NoSync) {
			return;
		}
		// When signed out, changes stay local and are not queued for a later upload.
		if (!PlayGameServices.isSignedIn()) {
			return;
		}
		if (_debugMode) {
			Debug.Log (string.Format("GameSaveManager:SaveOnline - GameSave.instance={0}, bytes.Length={1}", ServerGameSave.instance, ServerGameSave.instance.ToBytes ().Length));
		}
		//Avoid call PlayGameServices.saveSnapshot() multiple times
		if (waitAndSaveOnlineCoroutine != null) {
			instance.StopCoroutine (waitAndSaveOnlineCoroutine);
		}
		// Only AutoSync is throttled; any other behaviour except NoSync uploads at once and
		// restarts the 30-second window.
		if(syncBehaviour == SyncBehaviour.AutoSync && Time.unscaledTime - lastSaveOnlineTime < 30){
			Debug.Log("GameSaveManager:SaveOnline - Sync already run in last 30 seconds, wait for it a bit now");
			// The delay is what is left of the 30 seconds, e.g. 12.3 seconds ago waits 18
			// seconds.
			waitAndSaveOnlineCoroutine = instance.WaitAndSaveOnlineCoroutine (Mathf.CeilToInt(30 - (Time.unscaledTime - lastSaveOnlineTime)), syncBehaviour);
			StartCoroutine(waitAndSaveOnlineCoroutine);
		}else{
			DoSaveOnline();
			lastSaveOnlineTime = Time.unscaledTime;
		}
	}
	
	/** Private methods */
	private void OnApplicationPause (bool isPaused)
	{
		// Only the transition into pause saves; resuming does nothing.
		if (isPaused) {
			Save ();
		}
	}
	
	private void OnApplicationQuit () {
		Save ();
	}
}
