using UnityEngine;

public class RobotSoulWeaponController : MonoBehaviour
{
	// robot plane model
	[SerializeField]
	private RobotPlane myPlaneModel;

	// Update is called once per frame
	void Update () 
	{
		// The weapon aims only while the plane is dead.
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Died)
		{			
			DoRotation();
		}
	}
	
	public void DoRotation()
	{
		// Turn toward the target
		Vector3 targetPos = GetTargetPos();
		Vector3 dir = targetPos - transform.position;
		
		dir.Normalize();
		
		// Subtracting 90 points the local up axis at the
		// target, e.g. a target straight right gives -90°.
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;		
		transform.rotation = Quaternion.Euler(0, 0, angle - 90f);
	}

	public Vector3 GetTargetPos()
	{
		// With no players, it aims at the world origin.
		if (MSOnlinePlane.allPlanes.Count >= 1)
		{
			return MSOnlinePlane.allPlanes[0].transform.position;
		}
		else 
		{
			return Vector3.zero;
		}
	}
}
