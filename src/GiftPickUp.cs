using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A prize that has dropped out of the claw machine and waits to be claimed. It counts as unclaimed
/// while its object is active; the machine cannot be left until every one is claimed.
/// </summary>
public class GiftPickUp : MonoBehaviour
{
	static List<GiftPickUp> _unclaimed = new List<GiftPickUp>();

	public static bool allPrizesClaimed { get { return _unclaimed.Count == 0; } }

	void OnEnable()
	{
		_unclaimed.Add(this);
	}

	void OnDisable()
	{
		_unclaimed.Remove(this);
	}
}
