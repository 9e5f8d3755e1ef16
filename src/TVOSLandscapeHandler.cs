/* TVOS has a unique resolution: 1280x720, which doesn't match any iPodTouch's screen resolution.
 * The best solution is to disable this script.
 */
using UnityEngine;

public class TVOSLandscapeHandler : MonoBehaviour 
{
	void Awake()
	{
		Destroy( this );
	}

}
