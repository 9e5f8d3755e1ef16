/*
 * Fires debrisNum bullets outward in a ring around the object when DoExplosion runs; its
 * EventHandler signature lets it subscribe to an event.
 */
using System;
using UnityEngine;

public class SelfExplosionMaker : MonoBehaviour
{

	[SerializeField]
	int debrisNum = 20;
	static int count = 0;

	[SerializeField]
	Transform debrisPrefab;
	
	[SerializeField]
	float speed = 2.5f;

	[SerializeField]
	float debrisSpawnRaduis = 0.4f;

	[SerializeField]
	bool isDebug;

	Transform myTransform;
	Transform[] debrisTransfoms;

	void Awake(){
		myTransform = transform;
		debrisTransfoms = new Transform[debrisNum];
		if(debrisNum < 4){
			Debug.Log(GetType() + ":Awake - Warning: You set less than 4 debris.");
		}
	}


	public void DoExplosion(object sender, EventArgs e)
	{
		float angle = 360f / debrisNum;
		for (int i = 0; i < debrisNum; i++) {
			// Sine for x and cosine for y put the first piece straight up and step clockwise: 20
			// pieces give 18 degree steps. Aim points lie 2 local units out on each radius, mapped
			// through the object's transform.
			float curAngle = i * angle;
			float x = debrisSpawnRaduis * Mathf.Sin(Mathf.Deg2Rad * curAngle);
			float y = debrisSpawnRaduis * Mathf.Cos(Mathf.Deg2Rad * curAngle);
			Vector3 localPos = new Vector3(x, y, 0);
			Vector3 localAimPos = localPos.normalized * 2;
			Vector3 spawnPos = myTransform.TransformPoint(localPos);
			Vector3 aimPos = myTransform.TransformPoint(localAimPos);
			ObjectsGenerator.instance.ShootBullet(spawnPos, aimPos, debrisPrefab, speed);
		}
	}
}
