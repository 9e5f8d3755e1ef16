using UnityEngine;

/// <summary>
/// Put on a weapon's or bullet's collider: names the plane that a hit from it is credited to.
/// </summary>
public class PVPKillerNotifier : MonoBehaviour
{
	public MSOnlinePlane killerPlane;
}
