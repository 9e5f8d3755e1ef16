/*
 * RocketMaker variant whose bullets credit playerShooter as killer.
 */
using UnityEngine;

public class PlayerRocketMaker : RocketMaker {
	public MSOnlinePlane playerShooter;
	void OnEnable() {
		// Reset on enable so a volley starts on the next FixedUpdate once gameTime passes the
		// start delay.
		_nextFireTime = -1;
	}

	public override void Shoot() {
		var bulletTF = ObjectsGenerator.instance.ShootBulletTF(_myTransform.position, aim.position, bullet, bulletSpeed);
		var notifier = bulletTF.GetComponent<PVPKillerNotifier>();
		if (notifier == null) {
			notifier = bulletTF.gameObject.AddComponent<PVPKillerNotifier>();
		}
		notifier.killerPlane = playerShooter;
	}
}
