/*
 * On enable, jumps to a random spot within the screen bounds and tweens for 2 seconds to a point
 * dist units past the player, or to the origin without a player.
 */
using UnityEngine;

public class SurpriseBullet : MonoBehaviour {
	
	Rigidbody2D _myRB;
	public float dist = 100.0f;

	void Awake() {
		_myRB = GetComponent<Rigidbody2D>();
	}

	void OnEnable () {
		_myRB.position = new Vector2((UnityEngine.Random.value - 0.5f) * ScreenHelper.maxX * 2f, (UnityEngine.Random.value - 0.5f) * ScreenHelper.maxY * 2f);

		//find aim;
		Vector2 aim = Vector2.zero;
		if(PlayerController.instance != null){
			float ratio = -dist / Vector2.Distance(_myRB.position, PlayerController.instance.myTransform.position);
			Vector2 direction = _myRB.position - (Vector2)PlayerController.instance.myTransform.position;
			aim = (Vector2)PlayerController.instance.myTransform.position + direction * ratio;
			direction = direction.normalized;
			// The angle uses the player-to-bullet vector, so the local up axis points away from
			// the player.
			_myRB.rotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;
		}
		_myRB.velocity = Vector2.zero;

		LeanTween.cancel(gameObject);
		LeanTween.move(gameObject, aim, 2.0f);
	}
}
