using UnityEngine;

public class UmengManager : MonoBehaviour {
    /// <summary>
    /// Starts true so the first pause callback sends onPause. After that, calls alternate between
    /// pause and resume.
    /// </summary>
    private bool isPause = true;

    private void Start() {
        // Survives scene loads so the analytics session is reported once.
        DontDestroyOnLoad(transform.gameObject);

        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }

    private void OnApplicationPause() {
        if (isPause) {
            Umeng.Analytics.onPause();
        } else {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }

        isPause = !isPause;
    }

    private void OnApplicationQuit() {
        Umeng.Analytics.onKillProcess();
    }
}
