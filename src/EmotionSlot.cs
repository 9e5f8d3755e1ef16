/*
 * Stores one emotion's ID and sprite, and when triggered sends that ID through the player plane of
 * whichever match manager exists.
 */
using UnityEngine;

public class EmotionSlot : MonoBehaviour
{
	public SpriteRenderer mySprite;
	public int myID = -1;
	public void UpdateSlot(int id, Sprite sprite)
	{
		myID = id;
		mySprite.sprite = sprite;
	}
	
	public void ShowEmotion()
	{
		if(MasterServerMatch.instance != null)
			MasterServerMatch.instance.myPlane.msEmotion.RPCShowEmotion(myID);
		// Both managers are checked separately, so if both exist the emotion is sent twice.
		if(QuickOnlineGameManager.instance != null)
			QuickOnlineGameManager.instance.myPlane.msEmotion.RPCShowEmotion(myID);
	}
}
