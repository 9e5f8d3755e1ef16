// Stand-in for NGUI's NGUITools helpers and UICamera (only the UI camera lookup).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates prefab under parent at local zero, unrotated, unit scale, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab, parent == null ? null : parent.transform, false);
		var t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	public static void DestroyImmediate(Object obj) { Object.DestroyImmediate(obj); }
}

[StandIn]
public class UICamera : MonoBehaviour
{
	/// <summary>The camera of the scene's UICamera, else the main camera.</summary>
	public static Camera mainCamera
	{
		get
		{
			var ui = FindObjectOfType<UICamera>();
			var cam = ui != null ? ui.GetComponent<Camera>() : null;
			return cam != null ? cam : Camera.main;
		}
	}
}
