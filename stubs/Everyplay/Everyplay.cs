// Stand-in for the Everyplay recording SDK: keeps the recording and face cam state and records each call; no video is made.
using System;
using UnityEngine;

public static class Everyplay
{
	public enum FaceCamPreviewOrigin { TopRight }

	public static event Action<bool> ReadyForRecording;
	public static event Action<bool> FaceCamRecordingPermission;
	/// <summary>Raised a frame after the sharing modal opens on a recorded video: the player uploads it.</summary>
	public static event Action<int> UploadDidStart;

	static bool initialized, recording, faceCamPermission, faceCamSession;
	static int videos;

	/// <summary>Recording is ready a frame later; ReadyForRecording is raised once.</summary>
	public static void Initialize()
	{
		Engine.Record("Everyplay", "Initialize");
		if (initialized) return;
		initialized = true;
		Engine.RunOnMainThread(() => ReadyForRecording?.Invoke(true));
	}

	/// <summary>
	/// Always true in this stub, unlike the real SDK, which reports false on devices that cannot
	/// record.
	/// </summary>
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return recording; }

	public static void StartRecording()
	{
		Engine.Record("Everyplay", "StartRecording");
		recording = true;
	}

	public static void StopRecording()
	{
		Engine.Record("Everyplay", "StopRecording");
		if (recording) videos++;
		recording = false;
	}

	public static void SetMetadata(string key, object value) { Engine.Record("Everyplay", "SetMetadata " + key + "=" + value); }
	public static void PlayLastRecording() { Engine.Record("Everyplay", "PlayLastRecording"); }
	public static void ShowSharingModal()
	{
		Engine.Record("Everyplay", "ShowSharingModal" + (videos > 0 ? ": upload of video " + videos : ": no video"));
		int video = videos;
		if (video > 0) Engine.RunOnMainThread(() => UploadDidStart?.Invoke(video));
	}

	public static void FaceCamRequestRecordingPermission()
	{
		Engine.Record("Everyplay", "FaceCamRequestRecordingPermission");
		// Permission is granted at once without asking anyone, unlike the real SDK, where the user
		// may refuse and the event then carries false.
		faceCamPermission = true;
		Engine.RunOnMainThread(() => FaceCamRecordingPermission?.Invoke(true));
	}

	public static bool FaceCamIsRecordingPermissionGranted() { return faceCamPermission; }
	public static bool FaceCamIsSessionRunning() { return faceCamSession; }

	public static void FaceCamStartSession()
	{
		Engine.Record("Everyplay", "FaceCamStartSession");
		faceCamSession = true;
	}

	public static void FaceCamStopSession()
	{
		Engine.Record("Everyplay", "FaceCamStopSession");
		faceCamSession = false;
	}

	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { Engine.Record("Everyplay", "FaceCamSetPreviewOrigin " + origin); }
	public static void FaceCamSetPreviewScaleRetina(bool autoScale) { Engine.Record("Everyplay", "FaceCamSetPreviewScaleRetina " + autoScale); }
	public static void FaceCamSetPreviewVisible(bool visible) { Engine.Record("Everyplay", "FaceCamSetPreviewVisible " + visible); }
}
