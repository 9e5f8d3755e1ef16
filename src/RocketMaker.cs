/*
 * Fires timed volleys of pooled bullets from its position toward aim and tags each with a
 * PVPKillerNotifier naming the shooter.
 */
using System.Collections;
using UnityEngine;

public class RocketMaker : MonoBehaviour {
	private const float SECONDS_INIT_FIRE = 3.0f;
	public MSOnlinePlane shooterPlayer;
	public float fireRate = 5f;
	public float waitTime = 1f;
	public int fireTime = 2;
	public float bulletSpeed = 2.5f;
	public Transform aim;
	public Transform bullet;
	protected Transform _myTransform;
	protected float _nextFireTime = -1;

	protected void Awake() {
		_myTransform = transform;
	}

	protected void FixedUpdate() {
		if (GameManager.gameTime > SECONDS_INIT_FIRE && Time.time > _nextFireTime) {
			StartCoroutine(ShootSequence());
			// With fireRate 5, fireTime 2 and waitTime 1, ten shots 0.2 s apart take about 2 s,
			// then 1 s passes before the next volley.
			_nextFireTime = Time.time + fireTime + waitTime;
		}
	}

	protected IEnumerator ShootSequence() {
		for (int i = 0; i < fireTime; i++) {
			// A fractional fireRate rounds the shot count up: 2.5 gives 3 shots.
			for (int spawnPoint = 0; spawnPoint < fireRate; spawnPoint++) {
				Shoot();

				yield return new WaitForSeconds(1f / fireRate);
			}
		}
	}

	public virtual void Shoot() {
		var bulletTF = ObjectsGenerator.instance.ShootBulletTF(_myTransform.position, aim.position, bullet, bulletSpeed);
		// Pooled bullets may keep an earlier notifier, so it is reused and its killer overwritten.
		var notifier = bulletTF.GetComponent<PVPKillerNotifier>();
		if (notifier == null) {
			notifier = bulletTF.gameObject.AddComponent<PVPKillerNotifier>();
		}
		notifier.killerPlane = shooterPlayer;
	}
}
