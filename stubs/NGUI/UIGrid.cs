// Stand-in for NGUI's UIGrid: lays its children out in cells, rows of maxPerLine, sorted by name or by a custom comparison.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[StandIn]
public class UIGrid : MonoBehaviour
{
	public enum Sorting { None, Alphabetic, Custom }

	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public Sorting sorting;
	public bool repositionNow;
	public Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		// Names are compared ordinally here, so "B" sorts before "a"; NGUI's name sort uses
		// string.Compare, which is culture-aware and puts "a" first.
		if (sorting == Sorting.Alphabetic) return list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
		if (sorting == Sorting.Custom && onCustomSort != null) return list.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
		var list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}
}
