using UnityEngine;

/// <summary>
/// Dedicated server: disconnects a player whose plane has not moved for IDLE_SECONDS of a round.
/// </summary>
public class PlayerIdleDetector : MonoBehaviour
{
	const float IDLE_SECONDS = 60f;

	NetworkPlayer _player;
	MSOnlinePlane _plane;
	Vector3 _lastPosition;
	float _lastMoveTime;

	public void Init(NetworkPlayer player, MSOnlinePlane plane)
	{
		_player = player;
		_plane = plane;
		_lastPosition = plane.transform.position;
		_lastMoveTime = Time.time;
	}

	void Update()
	{
		if (_plane.myStats != MSOnlinePlane.PlaneStats.Gaming || _plane.transform.position != _lastPosition)
		{
			_lastPosition = _plane.transform.position;
			_lastMoveTime = Time.time;
		}
		else if (Time.time - _lastMoveTime > IDLE_SECONDS)
		{
			Debug.Log("PlayerIdleDetector - Disconnecting idle player " + _plane.playerName);
			Network.CloseConnection(_player, true);
			enabled = false;
		}
	}
}
