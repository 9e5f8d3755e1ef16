/*
 * In Awake, sets this object's canvas scaler, looked up here if not assigned, to constant pixel
 * size.
 */
using UnityEngine;
using UnityEngine.UI;


public class TVOSResizer : MonoBehaviour 
{
	[SerializeField]
	private CanvasScaler _myScaler;


	void Awake()
	{
		if( _myScaler == null )
		{
			_myScaler = GetComponent<CanvasScaler>();
		}
		
		if( _myScaler != null )
		{
			_myScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
		}
	}


}
