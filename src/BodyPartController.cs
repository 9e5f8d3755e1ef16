/*
 * Keeps a body part attached and kinematic until a trigger from something that is not a player, a
 * coin or this shooter's own spawned object knocks it loose as a free physics body. Awake records
 * the starting local pose and parent so that Reset can put the part back.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BodyPartController : MonoBehaviour {

	//-----Public-----
	public MSOnlinePlane shooterPlayer;

	//----Private------
	private Vector3 initPos;
	private Vector3 initRot;
	private Transform initParent;

	private Transform myTransform;

	private Rigidbody2D rigid2D;

	private void Awake() 
	{
		initPos = transform.localPosition;
		initRot = transform.localEulerAngles;
		initParent = transform.parent;
		myTransform = transform;

		rigid2D = GetComponent<Rigidbody2D>();
		rigid2D.isKinematic = true;
    }

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only parts that are still attached react, so a part that was already knocked free is not
		// pushed again.
		if(! rigid2D.isKinematic) {
			return;
		}

		if( !other.CompareTag("Player") && !other.CompareTag("Coin")) {
			PVPKillerNotifier notifier = other.GetComponent<PVPKillerNotifier>();
			// Objects tagged with a PVPKillerNotifier naming this part's shooter are ignored, so a
			// plane's own bombs do not break its parts.
			if(notifier!=null && notifier.killerPlane == shooterPlayer){
				return;
			}
			rigid2D.isKinematic = false;	
			// Applies an impulse of size 2 along the direction from this part toward the collider
			// that hit it.
			rigid2D.AddForce((other.transform.position - myTransform.position).normalized * 2.0f, ForceMode2D.Impulse);
			UnParent();
		}
	}

	private void UnParent()
	{
		myTransform.parent = null;
	}

	public void Reset()
	{
		if(myTransform != null &&  initParent != null) {
			myTransform.parent = initParent;
		}

		if(myTransform != null) {
			myTransform.localPosition = initPos;
			myTransform.localEulerAngles = initRot;
		}
		
		rigid2D.isKinematic = true;

		// A part that had no parent at Awake is destroyed instead of being reused.
		if(initParent == null) {
			Destroy(gameObject);
		}
	}
}
