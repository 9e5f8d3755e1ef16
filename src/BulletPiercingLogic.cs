using UnityEngine;

public class BulletPiercingLogic : BulletLogic {

	/// <summary>
	/// Piercing bullets skip the hit despawn path by margin, leaving 10 units beyond screen bounds
	/// before removal.
	/// </summary>
	void FixedUpdate(){
		if (transform.position.x < ScreenHelper.minX-10 || transform.position.x > ScreenHelper.maxX+10
		    || transform.position.y < ScreenHelper.minY-10 || transform.position.y > ScreenHelper.maxY+10) {
			ObjectsGenerator.instance.DespawnBullet ( myTF);
		}
	}

	// Hides BulletLogic's handler, which despawns a bullet on what it hits.
	void OnTriggerEnter2D(Collider2D other){
	}
}
