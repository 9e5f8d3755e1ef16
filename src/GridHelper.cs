using System.Collections.Generic;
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
		List<Transform> shown = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) shown.Add(child);
		}
		for (int i = 0; i < shown.Count; i++)
		{
			shown[i].localPosition = new Vector3((i - (shown.Count - 1) * 0.5f) * cellWidth, 0f, 0f);
		}
	}
}
