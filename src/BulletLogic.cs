/*
 * Despawns this bullet through ObjectsGenerator on touching anything not tagged Bullet or Coin; a
 * throwing despawn only logs a warning.
 */
using UnityEngine;

public class BulletLogic : MonoBehaviour {

	protected Transform myTF;
	void Start(){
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
}
