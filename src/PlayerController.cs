using UnityEngine;

/// <summary>
/// Marks the local player's plane. It sits on the plane prefab; the copy this peer owns becomes
/// instance, and the equipped ship's skin hangs under myTransform.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public static PlayerController instance;

	public Transform myTransform { get; private set; }

	void Awake()
	{
		myTransform = transform;
		if (GetComponent<NetworkView>().isMine)
		{
			instance = this;
		}
	}
}
