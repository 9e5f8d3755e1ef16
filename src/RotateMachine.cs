/*
 * Spins its transform about z at a random degrees-per-second speed, choosing a new one after a
 * random interval; nextChangeTime -1 makes the first FixedUpdate choose at once.
 */
using UnityEngine;

public class RotateMachine : MonoBehaviour {

	Transform _myTransform;
	public float changeTimeMin = 2f;
	public float changeTimeMax = 10f;
	public float rotateSpeedMin = 2f;
	public float rotateSpeedMax = 20f;

	float nextChangeTime = -1f;
	float curSpeed = 3f;
	// Use this for initialization
	void Start () {
		_myTransform = transform;
	}
	
	void FixedUpdate () {
		if(Time.time > nextChangeTime){
			nextChangeTime = Time.time + UnityEngine.Random.Range(changeTimeMin, changeTimeMax);
			curSpeed = UnityEngine.Random.Range(rotateSpeedMin, rotateSpeedMax);
		}
		_myTransform.Rotate(0f,0f,curSpeed*Time.deltaTime);
	}
}
