/*
 * Shows an emotion sprite on a plane for two seconds; RPCShowEmotion displays it locally and, on
 * the owner, relays it to the other peers.
 */
using UnityEngine;
using System.Collections;

public class MSOnlineEmotion : MonoBehaviour
{
    /// <summary>
    /// UI Emotion Image GO
    /// </summary>
    public GameObject emotionGO;

    /// <summary>
    /// UI Emotionsprite
    /// </summary>
    public SpriteRenderer emotionSprite;

    private IEnumerator hideEmotionIEnumerator;

    /// <summary>
    /// For SERVER, CLIENT
    /// </summary>
    public void ShowEmotion(int emotionId)
    {
        //For Update All Client Performance
        if (Network.isServer && DedicateServer.instance != null)
        {
            return;
        }
        // Stopping the pending hide restarts the two-second window when emotions arrive in quick
        // succession.
        if (hideEmotionIEnumerator != null)
        {
            StopCoroutine(hideEmotionIEnumerator);
        }
		emotionGO.SetActive(true);
		emotionSprite.sprite = UIEmotions.GetEmotionSprite(emotionId);
        hideEmotionIEnumerator = HideEmotionCoroutine(2);
        StartCoroutine(hideEmotionIEnumerator);
    }

    public IEnumerator HideEmotionCoroutine(float duration)
    {
        // A zero or negative duration hides at once.
        if (duration > 0)
        {
            yield return new WaitForSeconds(duration);   
        }
        emotionGO.SetActive(false);
    }

    [RPC]
    public void RPCShowEmotion(int id)
    {
        ShowEmotion(id);
        if (GetComponent<NetworkView>().isMine)
        {
            // Sent unbuffered, so peers joining later never receive it; receivers don't relay
            // because they aren't the owner.
            GetComponent<NetworkView>().RPC("RPCShowEmotion", RPCMode.Others, id);
        }
    }
}
