/*
 * Save that is synced online, holding statistics, purchases, owned id lists and reward markers,
 * and turned into bytes with BinaryFormatter for the snapshot and back. Merge combines a
 * downloaded copy into this one field by field: counters and dates keep the larger value, flags
 * are ORed, and id lists become a union without duplicates. The instance getter loads the save
 * file on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable()]
public class ServerGameSave : GameSave
{
	private static ServerGameSave _instance;
	public static ServerGameSave instance {
		get {
			if(_instance == null){
				GameSaveManager.Load(true);
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	
	//Statistics properties
	public int totalGamesPlayed;
	public int totalCoinsCollected;
	public int totalKills;
	
	public int freeCoinsCount;
	public DateTime freeCoinsDateTime;
	public bool removedAd;

	public List<int> ownedShips = new List<int>();
	public List<int> ownedExpansions = new List<int>();
	public List<int> ownedWeapons = new List<int>();
	
	public string rewardedUpgradeVersion;
	public int rewardedSurvivalSeconds;
	public List<int> unlockedShipCombos = new List<int>();
	
	//Merging GameSave with other GameSave
	public bool Merge(ServerGameSave serverGameSave){
		if (serverGameSave == null) {
			return false;
		}
		Debug.Log (string.Format("GameSave:Merge - local={0}, server={1}", this, serverGameSave));
		// Taking the maximum means merging the same copy twice changes nothing, e.g. 12 local
		// kills and 9 on the server keep 12.
		totalGamesPlayed 				= Mathf.Max(totalGamesPlayed, serverGameSave.totalGamesPlayed);
		totalCoinsCollected 			= Mathf.Max(totalCoinsCollected, serverGameSave.totalCoinsCollected);
		totalKills 						= Mathf.Max(totalKills, serverGameSave.totalKills);
	
		freeCoinsCount 					= Mathf.Max(freeCoinsCount, serverGameSave.freeCoinsCount);
		freeCoinsDateTime 				= new DateTime(Math.Max(this.freeCoinsDateTime.Ticks, serverGameSave.freeCoinsDateTime.Ticks));
		removedAd 						= removedAd || serverGameSave.removedAd;
		// Versions compare as integers after removing dots, e.g. "1.2.3" becomes 123 and beats
		// "1.1.9" at 119; a tie keeps the server's string. A null version on either side throws,
		// and the byte overload catches that.
		int localVersionCode			= DatabaseHelper.GetInt(rewardedUpgradeVersion.Replace(".", string.Empty), 0);
		int otherVersionCode			= DatabaseHelper.GetInt(serverGameSave.rewardedUpgradeVersion.Replace(".", string.Empty), 0);
		rewardedUpgradeVersion			= localVersionCode > otherVersionCode ? rewardedUpgradeVersion : serverGameSave.rewardedUpgradeVersion;
		rewardedSurvivalSeconds			= Mathf.Max(rewardedSurvivalSeconds, serverGameSave.rewardedSurvivalSeconds);
		
		// Distinct keeps first occurrences, so local ids stay in front, e.g. [1,3] and [3,2] give
		// [1,3,2].
		ownedShips.AddRange(serverGameSave.ownedShips);
		ownedShips						= DistinctList(ownedShips);
		ownedExpansions.AddRange(serverGameSave.ownedExpansions);
		ownedExpansions					= DistinctList(ownedExpansions);
		if (serverGameSave.ownedWeapons != null) {
			ownedWeapons.AddRange(serverGameSave.ownedWeapons);
			ownedWeapons = DistinctList (ownedWeapons);
		}
		if (serverGameSave.unlockedShipCombos != null) {
			unlockedShipCombos.AddRange(serverGameSave.unlockedShipCombos);
			unlockedShipCombos = DistinctList (unlockedShipCombos);
		}
		// Returns true for any non-null input, even when nothing changed, so the download events
		// fire after every readable snapshot.
		return true;
	}

	/// <summary>
	/// Only unlockedShipCombos is replaced when null; the other lists are used as deserialized.
	/// </summary>
	public override void Validate(){
		if (unlockedShipCombos == null) {
			unlockedShipCombos = new List<int>();
		}
	}

	private static List<int> DistinctList(List<int> list) {
		return list.Distinct().ToList();
	}
	
	public bool Merge(byte[] bytes){
		try{
			return Merge(ServerGameSave.FromBytes (bytes));
		}catch(Exception e){
			Debug.LogWarning("ServerGameSave:Merge - "+e);
			return false;
		}
	}
	
	public static ServerGameSave FromBytes(byte[] bytes)
	{
		// Empty input returns null, which Merge treats as nothing to merge.
		if (bytes == null || bytes.Length == 0) {
			Debug.LogWarning ("SavedGameData:FromBytes - Serialization of zero sized array");
			return null;
		}
		
		using (var stream = new MemoryStream(bytes)) {
			try {
				BinaryFormatter bf = new BinaryFormatter();
				// Reads go through the same restricting binder as file loads.
				bf.Binder = new GameSaveSerializationBinder();
				return (ServerGameSave)bf.Deserialize(stream);
			} catch (Exception e) {
				Debug.LogError ("SavedGameData:FromBytes - Error when reading stream: " + e.Message);
				return null;
			}
		}
	}
	
	public byte[] ToBytes()
	{
		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream stream = new MemoryStream()) {
			bf.Serialize(stream, this);
			// ToArray copies only the written bytes, not the stream's spare capacity.
			return stream.ToArray();
		}
	}
	
}
