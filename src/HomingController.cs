using UnityEngine;

/// <summary>
/// Pulls a coin toward its target each frame at multiplier units a second. A despawned coin stops
/// homing until it is set up again.
/// </summary>
public class HomingController : MonoBehaviour
{
	public float multiplier = 1f;
	public Transform target;

	void Update()
	{
		if (target != null)
		{
			transform.position = Vector3.MoveTowards(transform.position, target.position, multiplier * Time.deltaTime);
		}
	}

	void OnDisable()
	{
		enabled = false;
	}
}
