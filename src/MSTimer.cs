/*
 * Shows MSGameManager's game time with two decimals every frame and can hide itself or reset its
 * label to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSTimer : MonoBehaviour {
    public static MSTimer instance;
    public Text timer;

    /// <summary>
    /// The last instance to wake becomes the static one.
    /// </summary>
    private void Awake () {
        instance = this;
    }

    // Update is called once per frame
    void Update () {
        timer.text = StringHelper.Localize("Timer: {0}", MSGameManager.gameTime.ToString("0.00"));
    }

    public void HideTimer()
    {
        gameObject.SetActive(false);
    }

    public void ShowTimer()
    {
        gameObject.SetActive(true);
        timer.text = StringHelper.Localize("Timer: {0}", "0.00" );
    }

}
