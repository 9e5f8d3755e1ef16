using UnityEngine;

public class UmengManager : MonoBehaviour {
    /// <summary>
    /// Set from each pause callback's status: true sends onPause, false (as at startup) onResume.
    /// </summary>
    private bool isPause = true;

    private void Start() {
        // Survives scene loads so the analytics session is reported once.
        DontDestroyOnLoad(transform.gameObject);

        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }

    private void OnApplicationPause(bool pauseStatus) {
        isPause = pauseStatus;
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
