// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTf;
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal void CopyFrom(Transform other)
		{
			localPos = other.localPos; localRot = other.localRot; localScl = other.localScl;
			parentTf = other.parentTf;
			if (parentTf != null) parentTf.children[parentTf.children.IndexOf(other)] = this;
			children.AddRange(other.children);
			foreach (var c in children) c.parentTf = this;
		}

		public Transform parent
		{
			get { return parentTf; }
			set { SetParent(value, true); }
		}
		public Transform root { get { var t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex() { return parentTf == null ? 0 : parentTf.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentTf == null) return;
			parentTf.children.Remove(this);
			parentTf.children.Insert(Mathf.Clamp(index, 0, parentTf.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public bool IsChildOf(Transform other) { for (var t = this; t != null; t = t.parentTf) if (t == other) return true; return false; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTf) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTf != null) parentTf.children.Remove(this);
			parentTf = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			Engine.ActiveChanged(gameObject, wasActive);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
		internal void DetachChildrenForDestroy() { if (parentTf != null) parentTf.children.Remove(this); parentTf = null; }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				cur = part == ".." ? cur.parentTf : cur.children.FirstOrDefault(c => c.name == part);
				if (cur == null) return null;
			}
			return cur;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTf == null ? localPos : parentTf.TransformPoint(localPos); }
			set { localPos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
			set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTf == null ? localScl : Vector3.Scale(parentTf.lossyScale, localScl); } }

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return rotation * Vector3.Scale(lossyScale, p) + position; }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		internal T Search<T>(bool includeInactive, bool self)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) return default(T);
			if (self)
				foreach (var c in gameObject.components) if (c is T t && !c.destroyed) return t;
			foreach (var child in children)
			{
				var found = child.Search<T>(includeInactive, true);
				if (found != null) return found;
			}
			return default(T);
		}
		internal void Collect<T>(List<T> into, bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) return;
			foreach (var c in gameObject.components) if (c is T t && !c.destroyed) into.Add(t);
			foreach (var child in children) child.Collect(into, includeInactive);
		}
		public new T GetComponentInChildren<T>() { return Search<T>(false, true); }
		public new T GetComponentInChildren<T>(bool includeInactive) { return Search<T>(includeInactive, true); }
		public new T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public new T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		public new T GetComponentInParent<T>()
		{
			// Inactive objects are searched too, unlike Unity, which skips them unless
			// includeInactive is set.
			for (var t = this; t != null; t = t.parentTf)
				foreach (var c in t.gameObject.components) if (c is T found && !c.destroyed) return found;
			return default(T);
		}
		public new T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public new T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			for (var t = this; t != null; t = t.parentTf)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.components) if (c is T found && !c.destroyed) list.Add(found);
			return list.ToArray();
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Same as localPosition, unlike Unity, where it is measured from the anchor reference
		/// point and differs once anchors and pivot do not meet.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta { get; set; }
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// offsetMin and offsetMax are stored on their own, unlike Unity, where they are derived
		/// from anchors, anchoredPosition and sizeDelta and setting them changes those.
		/// </summary>
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		/// <summary>
		/// Sized from sizeDelta alone, unlike Unity, where stretched anchors add a share of the
		/// parent's size.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}

	public enum Space { World, Self }
}
