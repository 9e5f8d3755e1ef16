using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// LAN rounds: the host creates the hazard generator (e.g. OnlineLaserGen) for every client at the
/// start of a round and removes it at the end.
/// </summary>
public class OnlineEnemySpawner : MonoBehaviour
{
	[SerializeField]
	GameObject _enemyGenPrefab;

	GameObject _enemyGenGO;

	public void CreateEnemyGenGO()
	{
		DestroyEnemyGenGO();
		_enemyGenGO = Instantiate(_enemyGenPrefab);
		NetworkServer.Spawn(_enemyGenGO);
	}

	/// <summary>
	/// Does nothing on a client, which never holds the generator.
	/// </summary>
	public void DestroyEnemyGenGO()
	{
		if (_enemyGenGO != null)
		{
			NetworkServer.Destroy(_enemyGenGO);
			_enemyGenGO = null;
		}
	}
}
