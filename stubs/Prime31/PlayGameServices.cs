// Stand-in for Prime31's Play Games services: a local player; scores, achievements and snapshots kept in files under Application.persistentDataPath/PlayGames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public enum GPGLeaderboardTimeScope { AllTime = 3 }

	public enum GPGSnapshotConflictPolicy { MostRecentlyModified }

	public class GPGScore
	{
		public string leaderboardId;
		public string playerId;
		public string displayName;
		public int rank;
		public long value;
	}

	public class GPGAchievementMetadata
	{
		public string achievementId;
		public int completedSteps;
	}

	public class GPGSnapshot
	{
		public byte[] snapshotData;
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> reloadDataForKeySucceededEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action saveSnapshotSucceededEvent;
		public static event Action<string> saveSnapshotFailedEvent;

		internal static void Authenticated(string playerId)
		{
			authenticationSucceededEvent?.Invoke(playerId);
			reloadDataForKeySucceededEvent?.Invoke("GPGModelAllAchievementMetadataKey");
		}
		internal static void ScoresLoaded(List<GPGScore> scores) { loadScoresSucceededEvent?.Invoke(scores); }
		internal static void PlayerScoreLoaded(GPGScore score) { loadCurrentPlayerLeaderboardScoreSucceededEvent?.Invoke(score); }
		internal static void SnapshotLoaded(GPGSnapshot snapshot) { loadSnapshotSucceededEvent?.Invoke(snapshot); }
		internal static void SnapshotSaved(string error)
		{
			if (error == null) saveSnapshotSucceededEvent?.Invoke();
			else saveSnapshotFailedEvent?.Invoke(error);
		}
	}

	public static class PlayGameServices
	{
		/// <summary>What the service keeps for this machine's player (the file playgames.json).</summary>
		class Account
		{
			public string playerId = Guid.NewGuid().ToString("N");
			public Dictionary<string, long> bestScores = new Dictionary<string, long>();
			public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
			public List<string> unlockedAchievements = new List<string>();
		}

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		static bool signedIn;

		static string Folder
		{
			get
			{
				string folder = Path.Combine(Application.persistentDataPath, "PlayGames");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}
		static string AccountFile { get { return Path.Combine(Folder, "playgames.json"); } }

		static Account Load()
		{
			if (File.Exists(AccountFile)) return JsonSerializer.Deserialize<Account>(File.ReadAllText(AccountFile), json);
			var account = new Account();
			Save(account);
			return account;
		}
		static void Save(Account account) { File.WriteAllText(AccountFile, JsonSerializer.Serialize(account, json)); }

		static string displayName { get { return Environment.UserName; } }

		static GPGScore Score(Account account, string leaderboardId)
		{
			return new GPGScore { leaderboardId = leaderboardId, playerId = account.playerId, displayName = displayName, rank = 1, value = account.bestScores[leaderboardId] };
		}

		public static void attemptSilentAuthentication() { SignIn("attemptSilentAuthentication"); }
		public static void authenticate() { SignIn("authenticate"); }

		/// <summary>
		/// Sign-in here always succeeds, silent or not, and reports the player id kept on disk,
		/// while the service can fail or ask the player to pick an account.
		/// </summary>
		static void SignIn(string how)
		{
			Engine.Record("PlayGames", how);
			signedIn = true;
			string playerId = Load().playerId;
			Engine.RunOnMainThread(() => GPGManager.Authenticated(playerId));
		}

		public static bool isSignedIn() { return signedIn; }

		/// <summary>Keeps the signed-in player's best value per leaderboard (one player here, so always rank 1; every time scope reads all-time).</summary>
		public static void submitScore(string leaderboardId, long score)
		{
			Engine.Record("PlayGames", "submitScore " + leaderboardId + " " + score + (signedIn ? "" : " refused: not signed in"));
			if (!signedIn) return;
			var account = Load();
			long best;
			if (!account.bestScores.TryGetValue(leaderboardId, out best) || score > best) account.bestScores[leaderboardId] = score;
			Save(account);
		}

		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
		{
			Engine.Record("PlayGames", "loadScoresForLeaderboard " + leaderboardId);
			var account = Load();
			var scores = new List<GPGScore>();
			// Only this machine's player is listed, so the list holds one score at most, while the
			// service returns the top scores of other players as well.
			if (account.bestScores.ContainsKey(leaderboardId)) scores.Add(Score(account, leaderboardId));
			Engine.RunOnMainThread(() => GPGManager.ScoresLoaded(scores));
		}

		/// <summary>Answers only when the player has a score there (else the service's failure, which nothing listens to).</summary>
		public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool friendsOnly)
		{
			Engine.Record("PlayGames", "loadCurrentPlayerLeaderboardScore " + leaderboardId);
			var account = Load();
			if (!account.bestScores.ContainsKey(leaderboardId)) return;
			var score = Score(account, leaderboardId);
			Engine.RunOnMainThread(() => GPGManager.PlayerScoreLoaded(score));
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Engine.Record("PlayGames", "unlockAchievement " + achievementId);
			var account = Load();
			if (!account.unlockedAchievements.Contains(achievementId)) account.unlockedAchievements.Add(achievementId);
			Save(account);
		}

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			Engine.Record("PlayGames", "incrementAchievement " + achievementId + " " + numSteps);
			var account = Load();
			int steps;
			account.achievementSteps.TryGetValue(achievementId, out steps);
			// Steps add up with no cap and never unlock the achievement, while the service stops
			// at the achievement's total steps and unlocks it there.
			account.achievementSteps[achievementId] = steps + numSteps;
			Save(account);
		}

		public static List<GPGAchievementMetadata> getAllAchievementMetadata()
		{
			var account = Load();
			// Only achievements unlocked or incremented here are listed, not every achievement of
			// the game as the service lists them.
			return account.unlockedAchievements.Union(account.achievementSteps.Keys).Select(id =>
			{
				int steps;
				account.achievementSteps.TryGetValue(id, out steps);
				return new GPGAchievementMetadata { achievementId = id, completedSteps = steps };
			}).ToList();
		}

		public static void showLeaderboard(string leaderboardId) { Engine.Record("PlayGames", "showLeaderboard " + leaderboardId); }
		public static void showAchievements() { Engine.Record("PlayGames", "showAchievements"); }

		static string SnapshotFile(string name) { return Path.Combine(Folder, "snapshot-" + name + ".dat"); }

		public static void saveSnapshot(string name, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
			Engine.Record("PlayGames", "saveSnapshot " + name + " " + data.Length + " bytes: " + description);
			string error = null;
			// createIfMissing and the conflict policy are not read; the bytes overwrite the file
			// at once.
			try { File.WriteAllBytes(SnapshotFile(name), data); }
			catch (IOException e) { error = e.Message; }
			Engine.RunOnMainThread(() => GPGManager.SnapshotSaved(error));
		}

		/// <summary>A snapshot never saved loads empty, as a newly opened one does.</summary>
		public static void loadSnapshot(string name)
		{
			Engine.Record("PlayGames", "loadSnapshot " + name);
			string file = SnapshotFile(name);
			var snapshot = new GPGSnapshot { snapshotData = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0] };
			Engine.RunOnMainThread(() => GPGManager.SnapshotLoaded(snapshot));
		}
	}
}
