using UnityEngine;

/// <summary>
/// The rows of player scores on the online ending panel.
/// </summary>
public class OnlinePlayerScoreList : MonoBehaviour
{
	public static OnlinePlayerScoreList instance;

	void Awake()
	{
		instance = this;
	}

	public void ClearPlayer()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}

	public void AddPlayer(Transform row)
	{
		row.SetParent(transform, false);
	}
}
