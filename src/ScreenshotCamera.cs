/*
 * Renders a score card through a dedicated camera into its render texture and writes it as a PNG
 * under persistent data. Static calls reach the single instance set in Awake, so that instance
 * must have awoken first. TakeScreenshot fills the labels, moves the camera in front of the target
 * set by SetTarget, then runs a coroutine. The coroutine removes the old file, saves the new one,
 * polls until it appears, invokes the callback and hides the camera again.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Camera))]
public class ScreenshotCamera : MonoBehaviour
{
	public const string FILENAME_CAMERA_SCREENSHOT = "NoHumanityScreenshot.png";
	static ScreenshotCamera _instance;

	[SerializeField] UILabel _scoreLabel;
	[SerializeField] UILabel _titleLabel;

	public static string filePathCameraScreenshot {
		get { return Path.Combine(Application.persistentDataPath, FILENAME_CAMERA_SCREENSHOT); }
	}

	Transform _targetTF;
	Camera _myCamera;

	#region MonoBehaviour implementation
	void Awake() {
		_instance = this;
		_myCamera = GetComponent<Camera>();
	}

	void Start() {
		// Viewport width 1/ratio makes the view square in pixels: at 1920x1080 it is 0.5625, or
		// 1080 pixels. ScreenHelper.Init must already have set ratio.
		_myCamera.rect = new Rect(0.0f, 0.0f, 1.0f / ScreenHelper.ratio, 1.0f);
		Toggle(false);
	}
	#endregion

	public static void SetTarget(Transform target) {
		_instance._targetTF = target;
	}

	public static void TakeScreenshot(string scoreText, string titleText, UnityAction onComplete) {
		_instance._scoreLabel.text = scoreText;
		_instance._titleLabel.text = titleText;
		// Five units along -z, so the camera looks down +z at the target.
		_instance.transform.position = _instance._targetTF.position + Vector3.back * 5f;
		// The object must be active before StartCoroutine, because Unity cannot start coroutines
		// on an inactive GameObject.
		Toggle(true);
		_instance.StartCoroutine(_instance.TakeScreenshotCoroutine(onComplete));
	}

	public static void Toggle(bool isShown = true) {
		_instance.gameObject.SetActive(isShown);
	}

	public static void SetScore(string score) {
		_instance._scoreLabel.text = score;
	}

	#region private
	IEnumerator TakeScreenshotCoroutine(UnityAction onComplete) {
		// The old file must be gone first: File.OpenWrite does not truncate, and the wait for the
		// file to exist would pass at once.
		FileHelper.DeleteFile(filePathCameraScreenshot, false);
		while (File.Exists(filePathCameraScreenshot)) {
			yield return new WaitForSeconds(0.1f);
		}
		// One more frame lets the camera render with the updated labels and position.
		yield return null;

		SaveRenderTextureAsPNG();
		while (!File.Exists(filePathCameraScreenshot)) {
			yield return new WaitForSeconds(0.1f);
		}

		if (onComplete != null) { onComplete(); }

		Toggle(false);
	}

	void SaveRenderTextureAsPNG() {
		RenderTexture saveRT = _myCamera.targetTexture;

		if (saveRT == null) {
			Debug.LogWarning("ScreenshotCamera:SaveRenderTextureAsPNG - _myCamera.targetTexture is null");
			return;
		}

		// ReadPixels reads from the active render texture, so it is set here and cleared
		// afterwards.
		RenderTexture.active = saveRT;
		Texture2D tex = new Texture2D(saveRT.width, saveRT.height, TextureFormat.ARGB32, false);
		tex.hideFlags = HideFlags.HideAndDontSave;

		tex.ReadPixels(new Rect(0, 0, saveRT.width, saveRT.height), 0, 0);
		tex.Apply();
		RenderTexture.active = null;

		try {
			byte[] bytes = tex.EncodeToPNG();
			FileStream file = File.OpenWrite(filePathCameraScreenshot);

			file.Write(bytes, 0, bytes.Length);
			file.Close();
		}
		catch (Exception e) {
			Debug.LogError(e.Message);
		}
		finally {
			// Textures flagged HideAndDontSave are not unloaded automatically, so they are
			// destroyed here on every path.
			NGUITools.DestroyImmediate(tex);
		}
	}
	#endregion
}
