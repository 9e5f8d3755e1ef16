using UnityEngine;

public class LaserLogic : MonoBehaviour {

	private Transform tf;
	public static float LIFETIME = 1.75f;

	private float startTime;

	private Collider2D _col;

	void Awake() {
		tf = transform;
		// this is a non-legacy way to find an objects component. lets use this.
		_col = GetComponent<Collider2D> ();
		startTime = Time.time;
	}

	void OnEnable() {
		// Reset on every enable, so a laser enabled again after DespawnLaser lives a full LIFETIME
		// of 1.75 seconds.
		startTime = Time.time;

		_col.enabled = false;
	}

	void FixedUpdate() {
		float elapsed = Time.time - startTime;
		if (elapsed > LIFETIME) {
			ObjectsGenerator.instance.DespawnLaser(tf);
		}
	}
}
