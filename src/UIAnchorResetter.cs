/*
 * In the editor, keeps the widget anchored to its UI root every frame; in play mode the component
 * removes itself on Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class UIAnchorResetter : MonoBehaviour {

	UIWidget _uiWidget;
		
	UIWidget uiWidget {
		get {
			if (_uiWidget == null) {
				_uiWidget = GetComponent<UIWidget>();
			}
			return _uiWidget;
		}
	}
	
	void Update () {
		SetAnchor();
	}
	
	void Awake()
	{
		if (Application.isPlaying) 
		{
			Destroy(this); 
		}
		else 
		{
			SetAnchor();
		}
	}

	void SetAnchor()
	{
		uiWidget.SetAnchor(uiWidget.root.transform);
	}
}
