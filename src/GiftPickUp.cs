using UnityEngine;

/// <summary>
/// The claw machine's gift box: a prize that falls into it waits there until the player taps the box
/// to pick it up, and the machine cannot be left until then.
/// </summary>
public class GiftPickUp : MonoBehaviour
{
	static GiftPickUp _instance;

	GameObject _giftGO;

	public static bool allPrizesClaimed { get { return _instance == null || _instance._giftGO == null; } }

	void Awake()
	{
		_instance = this;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		_giftGO = other.gameObject;
		_giftGO.transform.SetParent(transform, false);
		_giftGO.transform.localPosition = Vector3.zero;
		UIClawMachine.WaitForPickUp();
	}

	void OnClick()
	{
		if (_giftGO == null)
		{
			return;
		}
		GameObject giftGO = _giftGO;
		_giftGO = null;
		UIClawMachine.ItemPickedUp();
		ClawRewardManager.ClaimPrize(giftGO);
	}
}
