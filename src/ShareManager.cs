/*
 * Builds share text and screenshots from the final game time and hands them to the native Android
 * share sheet. The game time picks a rank title from a threshold table, and the localized title
 * goes into the share message and the camera screenshot caption. Share requires the screenshot
 * file to already exist in persistent storage.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.IO;

public class ShareManager : MonoBehaviour {
    private const string SHARE_TITLE = "My No Humanity Score";
    private const string SHARE_CONTENT = "{0}! I survived {1}s in No Humanity!";
    private const string SHARE_HASH_TAGS = "#NoHumanityGame";
    private const string SHARE_LINK = "http://game-site.example/dl";
    
    /// <summary>
    /// TEXT_TITLES[i] is earned from TITLES_REQUIRE_SECONDS[i] seconds upward; both arrays must
    /// keep the same length and ascending order.
    /// </summary>
    private static readonly string[] TEXT_TITLES = new string[6] {"HOPELESS", "HORRIBLE", "SURVIVOR", "TOP GUN", "LEGENDARY", "CHUCK NORRIS"};
    private static readonly int[] TITLES_REQUIRE_SECONDS = new int[6] {0, 7, 14, 21, 27, 35};
    
	private static ShareManager _instance;
	
    void Awake() {
        _instance = this;
    }
        
    /// <summary>
    /// Walks the thresholds in order and keeps the last one reached. For 15 seconds, 0, 7 and 14
    /// are passed and 21 stops the loop, giving SURVIVOR; any time below 7, including a negative
    /// one, yields the first title.
    /// </summary>
    private static string GetTitle (float gameTime) {
        string title = TEXT_TITLES[0];
        for (int i = 0, count = TITLES_REQUIRE_SECONDS.Length; i < count; i++) {
            if (gameTime < TITLES_REQUIRE_SECONDS[i]) break;
            title = TEXT_TITLES[i];
        }

        return title;
    }
    
    public static void TakeFullScreenshot(string filenameScreenshot = "", UnityAction onComplete = null) {
        string screenshotFilePath = ScreenshotCamera.filePathCameraScreenshot;
        if (!string.IsNullOrEmpty(filenameScreenshot))
            screenshotFilePath = Path.Combine(Application.persistentDataPath, filenameScreenshot);
        
        _instance.StartCoroutine(_instance.TakeFullScreenshotCoroutine(screenshotFilePath, onComplete));
    }
    
    IEnumerator TakeFullScreenshotCoroutine(string filePathScreenshot, UnityAction onComplete) {
        
        // The old file is deleted first so the existence check below succeeds only once the new
        // capture has been written.
        FileHelper.DeleteFile(filePathScreenshot);
        
        Application.CaptureScreenshot(Path.GetFileName(filePathScreenshot));
        
        Debug.Log(string.Format("{0}:TakeScreenshotCoroutine - screenshot is saved at: {1}", GetType(), filePathScreenshot));
        
        // Polls every 0.1 seconds until the file shows up, then waits once more before the
        // callback; if the file never appears, the coroutine never finishes and onComplete is not
        // called.
        while (!File.Exists(filePathScreenshot))
            yield return new WaitForSeconds(0.1f);
            
        yield return new WaitForSeconds(0.1f);
        
        if (onComplete != null)
            onComplete();
    }
    
    public static void TakeCameraScreenshot(UnityAction onComplete = null) {
        string title = GetTitle(GameManager.finalGameTime);
        ScreenshotCamera.TakeScreenshot (GameManager.finalGameTime + "s", StringHelper.Localize(title), onComplete);
    }
        
    public static void ShareDefault () {
        string title = GetTitle(GameManager.finalGameTime);
        string content = StringHelper.Localize(SHARE_CONTENT, StringHelper.Localize(title), "" + GameManager.finalGameTime);
        
		Share(ScreenshotCamera.FILENAME_CAMERA_SCREENSHOT, content);
	}
    
    public static void Share (string filenameScreenShot, string content) {
        string screenshotFilePath = Path.Combine(Application.persistentDataPath, filenameScreenShot);
        
        // Without an existing screenshot nothing is shared; the error is only logged.
        if (!File.Exists(screenshotFilePath)) {
            Debug.LogError(string.Format("{0}:Show - There is no screenshot available at path: {1}", typeof(ShareManager), screenshotFilePath));
            return;
        }
        
        Debug.Log(string.Format("{0}:Share({1},{2})", typeof(ShareManager), filenameScreenShot, content));
        
        // The combined message, hashtags and link string is passed twice, around the localized
        // title, with the screenshot's full path last.
        Prime31.EtceteraAndroid.shareWithNativeShareIntent(content + "\n" + SHARE_HASH_TAGS + "\n" + SHARE_LINK, StringHelper.Localize(SHARE_TITLE), content + "\n" + SHARE_HASH_TAGS + "\n" + SHARE_LINK, screenshotFilePath);
    }
}
