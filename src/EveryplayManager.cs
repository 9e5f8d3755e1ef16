/*
 * Wraps the Everyplay recording plugin in a scene singleton whose static members keep the enabled,
 * face-cam and video-count settings in PlayerPrefs and drive recording. Awake sets the static
 * instance and subscribes to plugin callbacks, and Start initializes the plugin only when enabled;
 * several static methods dereference instance, so Awake must have run first. StartRecord cancels a
 * pending delayed stop, restarts recording and may open a face-cam session under slowed time.
 * StopRecord attaches score metadata and stops after a delay. Each upload start bumps the stored
 * video count, sends analytics and reports achievements a second later.
 */
using UnityEngine;
using System.Collections;

public class EveryplayManager : MonoBehaviour
{
	public static EveryplayManager instance = null;
	
	public static event UnityEngine.Events.UnityAction	faceCamNotSupportedEvent;
	
	public bool debugMode;
	
	public static bool isRecordingSupported
	{
		get
		{
			return Everyplay.IsRecordingSupported();
		}
	}

	/// <summary>
	/// Set once a recording starts.
	/// </summary>
	public static bool				hasReplay;
	public static bool				isInitialized;
	
	private static bool				_isEnabled;
	private static bool 			isFaceCamSupported;
	
	private const string PREF_EVERYPLAY_ENABLED = "EVERYPLAY_ENABLED";
	private const string PREF_FACE_CAM_ENABLED = "FaceCamEnabled";
	private const string PREF_NUM_VIDEOS_RECORDED = "NumVideosRecorded";
	private const string FISRT_RECORD = "FirstTimeUseEveryPlay";
	
	public static bool isEnabled
	{
		get
		{
			return _isEnabled;
		}

		// Persisted as 1 or 0; Awake reads it back with == 1, so a missing key means disabled.
		set
		{
			_isEnabled = value;
			PlayerPrefs.SetInt(PREF_EVERYPLAY_ENABLED, value ? 1 : 0);
		}
	}

	/// <summary>
	/// Reports false whenever disabled, even if the plugin itself is recording.
	/// </summary>
	public static bool isRecording
	{
		get
		{
			return isEnabled && Everyplay.IsRecording();
		}
	}

	public static bool isFaceCamEnabled
	{
		get
		{
			// An unset pref reads as 0, so the face cam starts off.
			return PlayerPrefs.GetInt(PREF_FACE_CAM_ENABLED) == 1;
		}
		
		set
		{
			PlayerPrefs.SetInt(PREF_FACE_CAM_ENABLED, value ? 1 : 0);
		}
	}
	
	public static int numVideosRecorded
	{
		get
		{
			return PlayerPrefs.GetInt(PREF_NUM_VIDEOS_RECORDED);
		}
		
		set
		{
			PlayerPrefs.SetInt(PREF_NUM_VIDEOS_RECORDED, value);
		}
	}

	void Awake()
	{
		instance = this;

		_isEnabled = PlayerPrefs.GetInt(PREF_EVERYPLAY_ENABLED) == 1;
        Everyplay.ReadyForRecording += OnReadyForRecording;
		Everyplay.FaceCamRecordingPermission += CheckFaceCamPermission;
		Everyplay.UploadDidStart += IncrementNumVideosRecorded;
    }
	
	void Start()
	{
		if (isEnabled)
			Everyplay.Initialize();
	}
	
    private void OnReadyForRecording (bool enabled)
    {
		if(debugMode)
		{
			Debug.Log("EveryplayManager:OnReadyForRecording(" + enabled + ")");
			Debug.Log("EveryplayManager:OnReadyForRecording - Everyplay.IsRecordingSupported()=" + 
				Everyplay.IsRecordingSupported());
		}

		// Marked initialized whatever value the plugin reports.
		isInitialized = true;

        // A not-ready report raises the same not-supported event as a refused face-cam permission.
        if (!enabled && faceCamNotSupportedEvent != null)
			faceCamNotSupportedEvent();
    }

	private void CheckFaceCamPermission(bool granted)
	{
		if(debugMode)
			Debug.Log("EveryplayManager:CheckFaceCamPermission(" + granted + ")");
		
		isFaceCamSupported = granted;
		
		if (!granted && faceCamNotSupportedEvent != null)
			faceCamNotSupportedEvent();

		// Visibility is refreshed whether or not permission was granted, so the preview follows
		// the saved toggle.
		UpdateFaceCamVisible();
	}
	
	public static void ToggleFaceCam()
	{
		isFaceCamEnabled = !isFaceCamEnabled;
		
		UpdateFaceCamVisible();
	}
	
	private static void UpdateFaceCamVisible()
	{
		if(instance.debugMode)
			Debug.Log("EveryplayManager:UpdateFaceCamVisible - isFaceCamEnabled=" + isFaceCamEnabled + ", isEnabled=" + isEnabled);

		// Origin and retina scale are only set when turning the preview on; visibility is applied
		// either way.
		if (isFaceCamEnabled)
        {
            Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
            Everyplay.FaceCamSetPreviewScaleRetina(true);
        }
		
		Everyplay.FaceCamSetPreviewVisible(isFaceCamEnabled);
	}

	public static void StartRecord()
	{
		if(instance.debugMode)
			Debug.Log("EveryplayManager:StartRecord(" + isEnabled + ")");
		
		if (isEnabled)
		{
			// Cancels a pending delayed stop so it cannot end the recording about to start.
			if(stopRecordGameCoroutine != null)
				instance.StopCoroutine(stopRecordGameCoroutine);
			
			// Any running recording is stopped first so StartRecording begins a fresh clip.
			if (Everyplay.IsRecording())
				Everyplay.StopRecording();
			
			if (Everyplay.IsRecordingSupported())
			{
				// The face-cam session needs the saved toggle, the permission reported by the
				// callback and the plugin's own permission check.
				if (isFaceCamEnabled && isFaceCamSupported && Everyplay.FaceCamIsRecordingPermissionGranted())
	            {
					Time.timeScale = 0.1f;
					
	                if (Everyplay.FaceCamIsSessionRunning())
	                    Everyplay.FaceCamStopSession();

	                Everyplay.FaceCamStartSession();
					
					instance.StartCoroutine(instance.ResetTimeScaleCoroutine());
	            }

				Everyplay.StartRecording();
				hasReplay = true;
			}
			else
			{
				Debug.Log("EveryplayManager:StartRecord - Everyplay not supported this device");
			}
		}
	}
	
	private IEnumerator ResetTimeScaleCoroutine()
	{
		if(instance.debugMode)
			Debug.Log("EveryplayManager:ResetTimeScaleCoroutine()");
		
		// WaitForSeconds uses scaled time, so at a time scale of 0.1 this 0.05 s wait lasts about
		// 0.5 real seconds before normal speed returns.
		yield return new WaitForSeconds(0.05f);
		Time.timeScale = 1;
	}
	
	private static IEnumerator stopRecordGameCoroutine;
	public static void StopRecord()
	{
		if (isEnabled)
		{
			stopRecordGameCoroutine = instance.StopRecordCoroutine();
			instance.StartCoroutine(stopRecordGameCoroutine);
		}
	}
	
	private IEnumerator StopRecordCoroutine()
	{
		// Metadata is set before stopping so it belongs to this clip; a final time of 12.345 is
		// sent as "12.35".
		Everyplay.SetMetadata("highscore", GameManager.finalGameTime.ToString("0.00"));
		Everyplay.SetMetadata("world", StringHelper.CamelCase2Space(ExpansionManager.curActiveWorld.ToString()));

		// Waits 0.5 scaled seconds before stopping, so the clip runs on briefly after the call.
		yield return new WaitForSeconds(0.5f);
		
		if (Everyplay.IsRecording())
			Everyplay.StopRecording();

	    yield return new WaitForSeconds(0.3f);		
	}

	public static void ReplayLastGame()
	{
		Everyplay.PlayLastRecording();
	}

	private void IncrementNumVideosRecorded(int videoId)
	{
		if(instance.debugMode)
			Debug.Log(string.Format("EveryplayManager:IncrementNumVideosRecorded({0})", videoId));

		// Reads the stored count and writes back one more, so the total persists across sessions.
		numVideosRecorded++;
		
		GameAnalytics.UploadEveryplayRecordingEvent(GameManager.finalScore);
		
		StartCoroutine(ReportAchievementCoroutine());
	}
	
	private IEnumerator ReportAchievementCoroutine()
	{
		// The achievement report runs one second after the upload starts.
		yield return new WaitForSeconds(1);
		
		GameCenterPlayGamesManager.ReportRecordedVideosAchievements(numVideosRecorded);	
	}

	public static void Toggle(bool isOn = true)
	{
		if(instance.debugMode)
			Debug.Log("EveryplayManager:Toggle(" + isOn + ")");

		// On devices without recording support the call does nothing and isEnabled keeps its old
		// value.
		if (Everyplay.IsRecordingSupported())
		{
			isEnabled = isOn;
		
			// The permission result arrives later through CheckFaceCamPermission.
			if (isOn && isFaceCamEnabled)
				Everyplay.FaceCamRequestRecordingPermission();
		}
	}
}
