/*
 * Runs the settings screen. It shows and hides itself and keeps the sensitivity, audio, face
 * camera and notification labels in step with their managers. It also opens the review, social
 * page, forum, leaderboard and achievement screens. Two PlayerPrefs flags record whether the
 * review and social pages were opened, and the "new" markers here and on the main menu stay up
 * until those flags are set. Tapping the version label three times quickly opens the redeem codes
 * screen.
 */
using UnityEngine;
using Prime31;

public class UISettings : MonoBehaviour {
	
	private const string PREF_OPENED_REVIEW		= "OpenedReview";
	private const string PREF_OPENED_FACEBOOK	= "OpenedFacebook";

	private const string FACEBOOK_URL = "https://www.facebook.com/nohumanitygame";
	private const string FACEBOOK_APP_URL = "fb://page/1461379100769715";
	private const string SUPPORT_FORUM_URL = "http://forum.studio.example";
	
	/// <summary>
	/// Set in Awake; every static method here goes through it.
	/// </summary>
	public static UISettings instance = null;
	
    [SerializeField] private UISlider _sensitivitySlider;
    [SerializeField] private UILabel _sensitivityValueLabel;
    [SerializeField] private UILabel _faceCamToggleLabel;
    [SerializeField] private UILabel _audioToggleLabel;
	[SerializeField] private UILabel _notificationToggleLabel;
    [SerializeField] private UILabel _versionLabel;
    [SerializeField] private GameObject _faceCamButtonGO;
	[SerializeField] private GameObject _reviewNewGO;
	[SerializeField] private GameObject _facebookNewGO;

    /// <summary>
    /// Run by Hide when set; only Show(UnityAction) sets it.
    /// </summary>
    private static UnityEngine.Events.UnityAction callbackAction;

	private float lastVersionClickTime = 0.0f;
	private int versionClickCount = 0;

	private static bool hasOpenedReview {
		get {
			// A missing key reads as 0, so both flags start false on a fresh install.
			return PlayerPrefs.GetInt(PREF_OPENED_REVIEW) == 1;
		}
		set {
			PlayerPrefs.SetInt(PREF_OPENED_REVIEW, value ? 1 : 0);
		}
	}

	private static bool hasOpenedFacebook {
		get {
			return PlayerPrefs.GetInt(PREF_OPENED_FACEBOOK) == 1;
		}
		set {
			PlayerPrefs.SetInt(PREF_OPENED_FACEBOOK, value ? 1 : 0);
		}
	}

	private static bool hasOpenedBoth {
		get {
			return hasOpenedReview && hasOpenedFacebook;
		}
	}

    void Awake() {
        instance = this;
        transform.localPosition = Vector3.zero;
        // Starts hidden; the panel is centred here so it appears in place when shown.
        Toggle(false);
        EveryplayManager.faceCamNotSupportedEvent += DestroyFaceCamButton;
		_versionLabel.text = "v" + TrackedBundleVersion.Current.version;
		
		// Opening the store page from the review prompt's event counts the same as the settings
		// button.
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += SetOpenedReview;
    }

    void Start() {
        UpdateSensitivityValue();
        UpdateAudioButtonLabel();
        UpdateFaceCamButtonLabel();
		CheckHideSettingsNew();
    }

	void OnEnable() {
		// Refreshed on every show rather than once in Start, so changes made elsewhere appear.
		UpdateNotificationButtonLabel();
	}

    void Update() {
        // Update runs only while the panel is active, so Escape closes it only when it is shown.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            Hide();
        }
    }

    void OnDestroy() {
        EveryplayManager.faceCamNotSupportedEvent -= DestroyFaceCamButton;
    }

	public static void Show() {
		StateManager.Set(State.Setting);
		// This overload also hides the main menu; the callback overload leaves the calling screen
		// alone.
		UIMainMenu.Hide();
		Toggle();
	}

    public static void Show(UnityEngine.Events.UnityAction clkAction) {
        callbackAction = clkAction;
        StateManager.Set(State.Setting);
        Toggle();
    }

	public void Hide() {
        Toggle(false);

        if (callbackAction != null) {
            callbackAction();
        }
	}
	
	static void Toggle(bool isShown = true) {	
		instance.gameObject.SetActive(isShown);
	}

	static void CheckHideSettingsNew() {
		if(hasOpenedReview && instance._reviewNewGO != null) {
			instance._reviewNewGO.SetActive(false);
		}
		
		if(hasOpenedFacebook && instance._facebookNewGO != null) {
			instance._facebookNewGO.SetActive(false);
		}
		
		// The main menu's settings marker stays on until both the review page and the social page
		// have been opened.
		UIMainMenuButtons.ToggleSettingsNew(!hasOpenedBoth);
	}
	
    void UpdateSensitivityValue() {
        _sensitivitySlider.value = GameManager.sensitivity;
    }

    public void UpdateSenstivity(float amount) {
        // Shows the value as a percentage with up to two decimals: 0.4567 shows "45.67" and 0.5
        // shows "50".
        _sensitivityValueLabel.text = string.Format("{0:0.##}", amount * 100f);
        GameManager.sensitivity = amount;
    }

    static void DestroyFaceCamButton() {

		if (instance == null || instance._faceCamButtonGO == null) {
			return;
		}

        Destroy(instance._faceCamButtonGO);
		// Depends on the child names Row2 and ChangeLanguage; the language button moves to the
		// row's local origin.
		instance.transform.Find("Row2").Find("ChangeLanguage").localPosition = Vector3.zero;
    }

    void UpdateFaceCamButtonLabel() {
        _faceCamToggleLabel.text = StringHelper.Localize(EveryplayManager.isFaceCamEnabled ? "On" : "Off");
    }

    public void OnFaceCamClick() {
        EveryplayManager.ToggleFaceCam();
        UpdateFaceCamButtonLabel();
    }

    void UpdateAudioButtonLabel() {
        string label = AudioManager.isEnabled ? "On" : "Off";
        _audioToggleLabel.text = StringHelper.Localize(label);
    }

    public void OnAudioClick() {
        AudioManager.Toggle();
        UpdateAudioButtonLabel();
    }
	
	void UpdateNotificationButtonLabel () {
		if( _notificationToggleLabel != null )
			_notificationToggleLabel.text = StringHelper.Localize( NotificationLocalManager.isEnabled ? "On" : "Off" );
	}
	
	public void OnNotificationClick() {
		NotificationLocalManager.Toggle();
		UpdateNotificationButtonLabel();
	}

    public void OnRankUsClick() {
        EtceteraComboManager.ShowReviewpage();
		hasOpenedReview = true;
		GameManager.askedForReview = true;
		CheckHideSettingsNew();
    }
	
	public static void ShowRankUs() {
		instance.OnRankUsClick();
	}
	
	public static void SetOpenedReview() {
		GameManager.askedForReview = true;
		hasOpenedReview = true;
		CheckHideSettingsNew();
	}

    public void OnFacebookClick() {
		// Opens the Facebook app link first. The web page opens too when at most one second of
		// real time passes across that call (level time stands still within a frame).
		float time = Time.realtimeSinceStartup;

		Application.OpenURL (FACEBOOK_APP_URL);

		if(Time.realtimeSinceStartup - time <= 1.0f){
			Application.OpenURL(FACEBOOK_URL);
		}
		hasOpenedFacebook = true;
		CheckHideSettingsNew();
    }
	
	public static void ShowFacebookPage() {
		instance.OnFacebookClick();
	}

	public void OnMoreGamesClick() {
		AdsManager.ShowMoreGames();
	}

	public void OnSupportForumClick() {
		OpenSupportForum();
	}

	void OpenSupportForum() {
		Application.OpenURL(SUPPORT_FORUM_URL);
	}
	
	public void ShowLeaderboard() {
		GameCenterPlayGamesManager.ShowLeaderboard();
	}
	
	public void ShowAchievements() {
		GameCenterPlayGamesManager.ShowAchievements();
	}
	
	public void OnVersionClick() {
		// Clicks less than a second apart count up, and a slower click restarts the count at 1.
		// For example, clicks at 10.0, 10.6 and 11.3 seconds reach 3, open the redeem screen and
		// reset the count to 0. Unscaled time keeps this working while the time scale is zero.
		if (Time.unscaledTime < lastVersionClickTime + 1.0f) {
			versionClickCount++;
		} else {
			versionClickCount = 1;
		}
		lastVersionClickTime = Time.unscaledTime;
		
		if (versionClickCount >= 3) {
			RedeemCodesManager.ShowUI();
			versionClickCount = 0;
		}
	}
}
