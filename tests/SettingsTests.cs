/*
 * Boots the game and checks settings, the redeem code box, language choice, leaderboards and cloud
 * saves through the text on Game.Screen and the calls in Engine.records. Recorded matches a
 * service's record by its start, and Uploads counts the PlayGames saveSnapshot calls. Each test
 * boots on its own, and most open the settings from the main menu first.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	static bool Recorded(string service, string what)
	{
		// The record must start with the text, so "submitScore survival_" matches whatever
		// leaderboard id follows it.
		lock (Engine.records) return Engine.records.Any(r => r.Key == service && r.Value.StartsWith(what));
	}

	static int Uploads()
	{
		// Earlier uploads stay recorded, so the sync test compares against a count taken before
		// its changes.
		lock (Engine.records) return Engine.records.Count(r => r.Key == "PlayGames" && r.Value.StartsWith("saveSnapshot"));
	}

	static void Boot()
	{
		Game.Boot();
	}

	static void OpenSettings()
	{
		Boot();
		Game.Type("click UI Root/MainMenu/Buttons/6SettingsButton");
	}

	[Fact]
	public void SettingsChangeSensitivitySoundNotificationsFaceCamAndOpenTheirPages()
	{
		OpenSettings();
		Game.Type("set UI Root/Settings/Row1/SensitivitySlider 0.3");
		// The slider's 0.3 shows as 30 and is stored under the key spelled SensivitySetting.
		Assert.Contains("UI Root/Settings/Row1/SensitivitySlider/Value: 30", Game.Screen);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("SensivitySetting"));
		Assert.Equal(0.3f, GameManager.sensitivity);

		Game.Type("click UI Root/Settings/Row1/SoundButton");
		Assert.Contains("UI Root/Settings/Row1/SoundButton/State: Off", Game.Screen);
		Assert.True(AudioListener.pause);
		// A second tap turns the sound back on and saves 1.
		Game.Type("click UI Root/Settings/Row1/SoundButton");
		Assert.False(AudioListener.pause);
		Assert.Equal(1, PlayerPrefs.GetInt("AudioEnabled"));

		Game.Type("click UI Root/Settings/Row1/NotificationButton");
		Assert.Contains("UI Root/Settings/Row1/NotificationButton/State: On", Game.Screen);
		Game.Type("click UI Root/Settings/Row2/FaceCamButton");
		Assert.Contains("UI Root/Settings/Row2/FaceCamButton/State: On", Game.Screen);
		Assert.True(Recorded("Everyplay", "FaceCamSetPreviewVisible True"));

		foreach (var button in new[] { "RateUsButton", "FacebookButton", "MoreGamesButton", "SupportForumButton" })
			Game.Type("click UI Root/Settings/Row3/" + button);
		// Each page is matched only by the start of its URL.
		foreach (var url in new[] { "market://details?id=", "https://www.facebook.com/", "https://play.google.com/store/apps/developer", "http://forum." })
			Assert.True(Recorded("OpenURL", url), url);
		Assert.DoesNotContain("UI Root/Settings/Row3/RateUsButton/New", Game.Screen);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ThreeQuickTapsOnTheVersionAskForACodeThatTheServerRefuses()
	{
		OpenSettings();
		Assert.True(Game.WaitFor("illegal game copy"));
		Assert.Contains("UI Root/Settings/Version/Label: v" + TrackedBundleVersion.Current.version, Game.Screen);
		Game.Type("click UI Root/Settings/Version");
		// The first tap falls outside the time window, so the two taps after the wait are not
		// enough; a third quick tap opens the box.
		Game.Type("wait 1.2");
		Game.Type("click UI Root/Settings/Version");
		Game.Type("click UI Root/Settings/Version");
		Assert.DoesNotContain("UI Root/InputBox", Game.Screen);
		Game.Type("click UI Root/Settings/Version");
		Assert.Contains("UI Root/InputBox/Title: Redeem Code", Game.Screen);
		// The confirm button stays disabled until something is typed.
		Assert.Contains("UI Root/InputBox/ConfirmButton (button, disabled)", Game.Screen);
		Game.Type("set UI Root/InputBox/Input ab-12");
		Game.Type("click UI Root/InputBox/ConfirmButton");
		Assert.True(Game.WaitFor("UI Root/Confirm/Text: Invalid code"));
		// The dash in ab-12 is dropped before the code is sent.
		Assert.True(Recorded("WebServer", "redeem code 'ab12' refused"));
	}

	[Fact]
	public void PickingALanguageChangesTheTextsAndSystemLanguageFollowsTheSystem()
	{
		OpenSettings();
		Game.Type("click UI Root/Settings/Row2/ChangeLanguage");
		Assert.Contains("UI Root/Settings/Row2/ChangeLanguage/System Language", Game.Screen);
		Assert.Contains("UI Root/Settings/Row2/ChangeLanguage/Chinese (Traditional)", Game.Screen);
		Game.Type("set UI Root/Settings/Row2/ChangeLanguage Chinese_(Traditional)");
		Assert.Contains("UI Root/Settings/Row1/SoundButton/Label: 音效", Game.Screen);
		// A term with no translation comes back unchanged.
		Assert.Equal("開", StringHelper.Localize("On"));
		Assert.Equal("Not a term", StringHelper.Localize("Not a term"));

		Application.systemLanguage = SystemLanguage.English;
		// The System Language entry is chosen here under its Chinese label, and English, the
		// system language at that moment, is applied.
		Game.Type("set UI Root/Settings/Row2/ChangeLanguage 系統語言");
		Assert.Contains("UI Root/Settings/Row1/SoundButton/Label: Sound", Game.Screen);
		Application.systemLanguage = SystemLanguage.ChineseTraditional;
		Game.Type("set UI Root/Settings/Row2/ChangeLanguage System_Language");
		// The language is read from the system when the option is picked, not later, so the
		// Chinese texts stay after the system switches back to English.
		Application.systemLanguage = SystemLanguage.English;
		Assert.Contains("UI Root/Settings/Row1/SoundButton/Label: 音效", Game.Screen);
		// A player picks only what the list holds.
		Game.Type("set UI Root/Settings/Row2/ChangeLanguage Klingon");
		Assert.Contains("UI Root/Settings/Row1/SoundButton/Label: 音效", Game.Screen);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AScoreReportedAfterAGameShowsOnTheLeaderboardAfterTheNativeBoardRefreshesIt()
	{
		OpenSettings();
		ScoreManager.ReportScore(12.34f);
		Assert.True(Recorded("PlayGames", "submitScore survival_"));
		Game.Type("click UI Root/Settings/Row3/LeaderboardButton");
		Game.Type("click UI Root/Settings/Row3/AchievementsButton");
		Assert.True(Recorded("PlayGames", "showLeaderboard survival_"));
		Assert.True(Recorded("PlayGames", "showAchievements"));
		Game.Type("click UI Root/Settings/BackButton");
		Game.Type("click UI Root/MainMenu/Buttons/9LeaderboardsButton");
		// The page is named by the active world's index plus one, and the reported score shows on
		// its first row under the user's name.
		string page = "UI Root/Leaderboards/Grid/World" + ((int)ExpansionManager.curActiveWorld + 1) + "/Rows/Row0/";
		Assert.Contains(page + "Rank: 1", Game.Screen);
		Assert.Contains(page + "Name: " + System.Environment.UserName, Game.Screen);
		Assert.Contains(page + "Score: 12.34", Game.Screen);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LeaderboardsShownAgainInPracticeModeTitleTheActiveWorldsPage()
	{
		Boot();
		Game.Type("click UI Root/MainMenu/Buttons/9LeaderboardsButton");
		// The title line of the page shown on opening is kept, and two Next taps move to a page
		// with a different title.
		string title = Game.Screen.Split('\n').First(l => l.StartsWith("UI Root/Leaderboards/Title: "));
		Game.Type("click UI Root/Leaderboards/NextButton");
		Game.Type("click UI Root/Leaderboards/NextButton");
		Assert.DoesNotContain(title, Game.Screen);
		Game.Type("click UI Root/Leaderboards/BackButton");
		Game.Type("click UI Root/MainMenu/Buttons/9LeaderboardsButton");
		Assert.Contains(title, Game.Screen);
	}

	[Fact]
	public void ScoresOfALeaderboardOfNoWorldAreSkipped()
	{
		Boot();
		// The coins board belongs to no world; loading its scores and the player's own score must
		// throw nothing.
		GameCenterPlayGamesManager.ReportCoinsScore(500);
		PlayGameServices.loadScoresForLeaderboard("coins", GPGLeaderboardTimeScope.AllTime);
		PlayGameServices.loadCurrentPlayerLeaderboardScore("coins", GPGLeaderboardTimeScope.AllTime, false);
		Game.Run(0.5f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ANewInstallDownloadsTheCloudSaveAndKeepsItsSaveFiles()
	{
		Boot();
		// A new install's launch: no games played and this version's upgrade reward noted (RewardManager.Init, once a launch).
		GameManager.totalPlayedAllTime = 0;
		GameSaveManager.SetString("rewardedUpgradeVersion", TrackedBundleVersion.Current.version, true, SyncBehaviour.NoSync);
		// The cloud save has 30 games against the install's 0, and it is written where the
		// PlayGames service reads snapshots.
		var cloud = new ServerGameSave { totalGamesPlayed = 30, freeCoinsCount = 2, rewardedUpgradeVersion = "5.0.3" };
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "PlayGames"));
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "PlayGames", "snapshot-GameSave.dat"), cloud.ToBytes());
		bool newInstall = false;
		UnityEngine.Events.UnityAction listener = () => newInstall = true;
		GameSaveManager.onDownloadedServerGameSaveOnNewInstallEvent += listener;
		GameCenterPlayGamesManager.DoAuthentication();
		Game.Run(0.5f);
		// The listener is removed again so it does not outlive this test.
		GameSaveManager.onDownloadedServerGameSaveOnNewInstallEvent -= listener;
		Assert.True(newInstall);
		Assert.Equal(30, GameManager.totalPlayedAllTime);

		// Pausing writes the local save file, which Load then reads back with the cloud's free
		// coin count.
		Engine.Pause(true);
		Assert.True(File.Exists(GameSaveManager.localGameSaveFilePath));
		GameSaveManager.Load(true);
		Assert.Equal(2, EventManager.freeCoinsCount);
	}

	[Fact]
	public void NoSyncKeepsTheSaveLocalManualSyncUploadsAtOnceAndAutoSyncWaitsHalfAMinute()
	{
		Boot();
		int before = Uploads();
		GameSaveManager.SetInt("totalKills", 1, true, SyncBehaviour.NoSync);
		// NoSync writes locally and starts no upload.
		Assert.Equal(before, Uploads());
		GameSaveManager.SetInt("totalKills", 2, true, SyncBehaviour.MannualSync);
		Game.Run(0.1f);
		// MannualSync uploads within the next tenth of a second.
		Assert.Equal(before + 1, Uploads());
		GameSaveManager.SetInt("totalKills", 3, true, SyncBehaviour.AutoSync);
		Game.Run(20f);
		// AutoSync has not uploaded after 20 seconds but has by 35.
		Assert.Equal(before + 1, Uploads());
		Game.Run(15f);
		Assert.Equal(before + 2, Uploads());
		// The uploaded snapshot holds the last value set, 3.
		Assert.Equal(3, ServerGameSave.FromBytes(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "PlayGames", "snapshot-GameSave.dat"))).totalKills);
	}
}
