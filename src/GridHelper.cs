using UnityEngine;

/// <summary>
/// Lays out the active children in one centred row, cellWidth apart (e.g. the required ships of a
/// combo).
/// </summary>
public class GridHelper : MonoBehaviour
{
	public float cellWidth = 100f;

	public void Relocate()
	{
		int count = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf) count++;
		}

		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3((index - (count - 1) * 0.5f) * cellWidth, 0f, 0f);
			index++;
		}
	}
}
