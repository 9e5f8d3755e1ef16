/*
 * Finds scene objects by a slash-separated path and instantiates prefabs, loaded from Resources or
 * passed in, under a parent found the same way. GetObjectByPath looks up only the first segment
 * globally with GameObject.Find, then resolves the rest relative to it with Transform.Find. The
 * instantiate overloads fall back to no parent when the parent name is empty or cannot be
 * resolved.
 */
using UnityEngine;

public class GameObjectHelper : MonoBehaviour {

	//Get object in 'path' by format: ObjectName/ChildName1/ChildName2
	public static GameObject GetObjectByPath (string nameOrPath) {
		if (string.IsNullOrEmpty (nameOrPath))
			return null;
		string[] pathArray = StringHelper.GetStringArrayBy(nameOrPath, "/");
		GameObject parent = null;
		if (pathArray != null && pathArray.Length > 0) {
			parent = GameObject.Find (pathArray[0]);
			if (parent == null) {
				Debug.Log("Warning: Can't find object name: "+pathArray[0] + ".");
				return parent;
			}
		}

		// Example: "UI/Panel/Button" finds "UI" globally, then rejoins "Panel/Button" for
		// Transform.Find; a single-segment path returns that root object itself.
		if (pathArray.Length > 1) {
			string remainPath = string.Join("/", pathArray, 1, pathArray.Length - 1);
			// Only trailing spaces at the end of the last segment are trimmed; spaces anywhere
			// else stay part of the names.
			remainPath = remainPath.TrimEnd(' ');
			Transform t = parent.transform.Find(remainPath);
			return t == null ? null : t.gameObject;
		}
		return parent;
	}
	
	//Get object in 'path' by format: ObjectName/ChildName1/ChildName2
	public static Transform GetTransformByPath (string nameOrPath) {
		GameObject go = GetObjectByPath (nameOrPath);
		if (go != null)
			return go.transform;
		return null;
	}

	//Load object in Resource folder & attach to hierachy
	public static GameObject InstantiateObjectAndAddChild(string path, string parentName) {
		//Load resource item
		GameObject item = Resources.Load(path, typeof(GameObject)) as GameObject;
		if (item == null) {
			Debug.LogError ("GameObjectHelper::InstantiateObject() >> Can't load object at: "+path);
			return null;
		}
		return InstantiateObjectAndAddChild (item, parentName);
	}

	public static GameObject InstantiateObjectAndAddChild(GameObject prefab, string parentName) {
		//Instantiate item
		GameObject item = null;
		GameObject parent = null;
		if (prefab != null) {
			if (!string.IsNullOrEmpty(parentName)) {
				parent = GetObjectByPath(parentName);
				if (parent == null) {
					Debug.Log ("GameObjectHelper::InstantiateObject() >> Can't find parent object: "+parentName);
				}
			}
			
			// An unresolved parent is only logged, so the item still spawns, at the scene root.
			if (parent == null) {
				//Instantiate item without parent
				item = GameObject.Instantiate(prefab) as GameObject;
			} else {
				//Attach to parent
				item = NGUITools.AddChild(parent, prefab);
			}
			return item;
		}
		return null;
	}
}
