/*
 * Plays the reward-collect sound, but only when an AudioManager instance exists.
 */
using UnityEngine;

public class UIRewardAnimCallBack : MonoBehaviour {

    public void PlayRewardAudio()
    {
        if (AudioManager.instance == null)
            return;
        AudioManager.PlayRewardCollect();
    }
}
