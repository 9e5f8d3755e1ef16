/*
 * Save kept only on the device, holding coins and owned tokens. Its instance getter loads the
 * local file on first read, and a fresh save starts with five zero token entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable()]
public class LocalGameSave : GameSave
{
	private static LocalGameSave _instance;
	public static LocalGameSave instance {
		get {
			if(_instance == null){
				GameSaveManager.Load(false);
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	
	[DataMemberAttribute()] public int coins;
	[DataMemberAttribute()] public List<int> ownedTokens = new List<int>{0, 0, 0, 0, 0};
}
