// The main scene's settings part: the settings screen with its language popup, the leaderboards screen and the text-entry box.
using System.Linq;
using I2.Loc;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// This field caches the leaderboard prefab: the first SettingsAndLeaderboards call builds it,
	/// and later calls reuse it.
	/// </summary>
	static GameObject leaderboardPrefab;

	static partial void SettingsAndLeaderboards(GameObject managers, GameObject root)
	{
		var settings = Go("Settings", root).AddComponent<UISettings>();
		var row1 = Go("Row1", settings.gameObject);
		Localized(Label(row1, "SensitivityCaption", "Sensitivity"));
		var slider = Child<UISlider>(row1, "SensitivitySlider");
		// UISlider.current is the slider whose change is being handled, so its value goes straight
		// to UpdateSenstivity.
		EventDelegate.Add(slider.onChange, () => settings.UpdateSenstivity(UISlider.current.value));
		Set(settings, "_sensitivitySlider", slider);
		Set(settings, "_sensitivityValueLabel", Label(slider.gameObject, "Value"));
		// LocalizedButton returns the button object, and Label adds a "State" child beside its
		// caption "Label". The toggle field holds that State label, not the caption.
		Set(settings, "_audioToggleLabel", Label(LocalizedButton(row1, "SoundButton", settings, "OnAudioClick", "Sound"), "State"));
		Set(settings, "_notificationToggleLabel", Label(LocalizedButton(row1, "NotificationButton", settings, "OnNotificationClick", "Notifications"), "State"));

		var row2 = Go("Row2", settings.gameObject);
		var faceCam = LocalizedButton(row2, "FaceCamButton", settings, "OnFaceCamClick", "Face Cam");
		Set(settings, "_faceCamButtonGO", faceCam);
		Set(settings, "_faceCamToggleLabel", Label(faceCam, "State"));
		var language = Go("ChangeLanguage", row2);
		language.AddComponent<UIPopupList>();
		// UIPopupList, UILanguagePopup and LanguageSource share one object. The popup's Source is
		// the LanguageSource added here.
		language.AddComponent<UILanguagePopup>().Source = language.AddComponent<LanguageSource>();
		Localized(Label(language, "Caption", "Language"));

		var row3 = Go("Row3", settings.gameObject);
		// Each stored "NEW" badge is the badge label's GameObject, kept as a child of its button.
		Set(settings, "_reviewNewGO", Label(LocalizedButton(row3, "RateUsButton", settings, "OnRankUsClick", "Rate Us"), "New", "NEW").gameObject);
		// The Facebook caption uses plain Button, so unlike the others it gets no Localize
		// component.
		Set(settings, "_facebookNewGO", Label(Button(row3, "FacebookButton", settings, "OnFacebookClick", "Facebook"), "New", "NEW").gameObject);
		LocalizedButton(row3, "MoreGamesButton", settings, "OnMoreGamesClick", "More Games");
		LocalizedButton(row3, "SupportForumButton", settings, "OnSupportForumClick", "Support Forum");
		LocalizedButton(row3, "LeaderboardButton", settings, "ShowLeaderboard", "Leaderboard");
		LocalizedButton(row3, "AchievementsButton", settings, "ShowAchievements", "Achievements");
		// Without a caption, Button adds no label, so this "Label" is the version button's only
		// one.
		Set(settings, "_versionLabel", Label(Button(settings.gameObject, "Version", settings, "OnVersionClick"), "Label"));
		LocalizedButton(settings.gameObject, "BackButton", settings, "Hide", "Back");

		var boards = Go("Leaderboards", root).AddComponent<UILeaderboards>();
		// The ?? with assignment builds the page prefab through Engine.Prefab only while the cache
		// is null, and stores it for later calls.
		Set(boards, "_leaderboardPrefab", leaderboardPrefab ?? (leaderboardPrefab = Engine.Prefab("UI/Leaderboard", LeaderboardPage)));
		var grid = Go("Grid", boards.gameObject);
		grid.AddComponent<UICenterOnChild>();
		Set(boards, "_gridGO", grid);
		Set(boards, "_titleLabel", Label(boards.gameObject, "Title"));
		Set(boards, "_prevButtonGO", Button(boards.gameObject, "PrevButton", boards, "OnPrevClick", "<"));
		Set(boards, "_nextButtonGO", Button(boards.gameObject, "NextButton", boards, "OnNextClick", ">"));
		LocalizedButton(boards.gameObject, "BackButton", boards, "OnHideClick", "Back");

		var box = Go("InputBox", root).AddComponent<UIInputBox>();
		Set(box, "_titleLabel", Label(box.gameObject, "Title"));
		Set(box, "_subtitleLabel", Label(box.gameObject, "Subtitle"));
		var input = Child<UIInput>(box.gameObject, "Input");
		// NGUI calls OnInputChange by name on box each time the input's text changes.
		input.onChange.Add(new EventDelegate(box, "OnInputChange"));
		Set(box, "_textInput", input);
		Set(box, "_textLabel", Label(input.gameObject, "Label"));
		var confirm = LocalizedButton(box.gameObject, "ConfirmButton", box, "OnConfirmClick", "OK");
		confirm.AddComponent<UISprite>();
		confirm.AddComponent<Collider>();
		Set(box, "_confirmButtonGO", confirm);
		LocalizedButton(box.gameObject, "CloseButton", box, "OnHideClick", "Back");
	}

	/// <summary>One page of the leaderboards screen: the time scope buttons, the sign-in hint and the rows.</summary>
	static void LeaderboardPage(GameObject go)
	{
		// Engine.Prefab runs this page builder on the prefab's object, so every leaderboard
		// instance carries these children.
		var board = go.AddComponent<UILeaderboard>();
		Set(board, "_allTimeScoresButtonTF", LocalizedButton(go, "AllTimeButton", board, "ShowAllTimeScores", "All Time").transform);
		Set(board, "_weekScoresButtonTF", LocalizedButton(go, "WeekButton", board, "ShowWeekScores", "This Week").transform);
		Set(board, "_todayScoresButtonTF", LocalizedButton(go, "TodayButton", board, "ShowTodayScores", "Today").transform);
		var hint = Go("SignInHint", go);
		hint.AddComponent<Animation>();
		LocalizedButton(hint, "SignInButton", board, "TryLoginGameCenterPlayGames", "Sign in");
		// The hint field holds the hint holder, not the sign-in button inside it.
		Set(board, "hintGooglePlayGamesGO", hint);
		var rows = Go("Rows", go);
		// One row is made per top score, named Row0 to Row(NUM_TOP_SCORES − 1), each with Rank,
		// Name and Score labels. ToArray builds them all before Set stores the array.
		Set(board, "uiScoreRows", Enumerable.Range(0, UILeaderboard.NUM_TOP_SCORES).Select(i =>
		{
			var row = Child<UILeaderboardRow>(rows, "Row" + i);
			row.scorerRank = Label(row.gameObject, "Rank");
			row.scorerName = Label(row.gameObject, "Name");
			row.scorerScore = Label(row.gameObject, "Score");
			return row;
		}).ToArray());
	}

	/// <summary>
	/// The caption must be non-null. Button adds the "Label" child only then, and otherwise Find
	/// returns null and GetComponent throws.
	/// </summary>
	static GameObject LocalizedButton(GameObject parent, string name, MonoBehaviour target, string method, string caption)
	{
		var button = Button(parent, name, target, method, caption);
		Localized(button.transform.Find("Label").GetComponent<UILabel>());
		return button;
	}

	/// <summary>A caption whose text is its I2 term, as the scene's captions carry a Localize component.</summary>
	static UILabel Localized(UILabel label)
	{
		// The Localize component is added beside the label. Returning the same label lets calls
		// chain.
		label.gameObject.AddComponent<Localize>();
		return label;
	}
}
