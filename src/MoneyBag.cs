using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
public class MoneyBag : MonoBehaviour {
	[SerializeField]
	private int _numberOfCoins;
	void OnTriggerEnter2D(Collider2D other){
		if(other.CompareTag("Player")){
			BodyPartController bodyPart = other.GetComponent<BodyPartController>();
			// Hits on a body part send coins to the owning shooter rather than to the part.
			if (bodyPart != null) {
				StartCoroutine (GiveCoins (bodyPart.shooterPlayer.transform));
			} else {
				StartCoroutine (GiveCoins (other.transform));
			}
		}
	}
	/// <summary>
	/// Disabling after the delay keeps the bag visible while its animation plays; a second touch in
	/// that second starts another wait, which the first one's SetActive(false) stops, so it pays once.
	/// </summary>
	IEnumerator GiveCoins(Transform target){
		GetComponent<Animation>().Play("MoneyBagBonus");
		yield return new WaitForSeconds (1f);
		CoinsGenerator.SpawnHomingCoins (transform.position, target.transform, _numberOfCoins);
		gameObject.SetActive (false);
	}
}
