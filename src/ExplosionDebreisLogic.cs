/*
 * Debris that despawns through the bullet pool on touching anything but bullets and coins, and
 * through DespawnCountOutObject once more than 10 units past the screen bounds.
 */
using UnityEngine;

public class ExplosionDebreisLogic : MonoBehaviour {

	protected Transform myTF;
	void Awake(){
		myTF = transform;
	}

	void OnTriggerEnter2D(Collider2D other){
		if (!(other.CompareTag("Bullet")||other.CompareTag("Coin"))) {
			try{
				ObjectsGenerator.instance.DespawnBullet ( myTF);
			}catch{
				Debug.LogWarning(name + " already despawned.");
			}
		}
	}
	
	void FixedUpdate(){
		if (transform.position.x < ScreenHelper.minX-10 || transform.position.x > ScreenHelper.maxX+10
		    || transform.position.y < ScreenHelper.minY-10 || transform.position.y > ScreenHelper.maxY+10) {
			ObjectsGenerator.instance.DespawnCountOutObject (myTF);
		}
	}
}
