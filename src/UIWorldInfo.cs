/*
 * Shows one world's page in the expansion picker and lets the player flip that world's props
 * setting. worldInfo is looked up from ExpansionManager on each access, and each use checks it for
 * null first.
 */
using UnityEngine;

public class UIWorldInfo : MonoBehaviour
{
	#region Public Variables
	public World world;
	#endregion
	
	#region Inspector Variables
	[SerializeField] private GameObject _propsToggleIconGO;
	[SerializeField] private GameObject _propsUIGO;
	#endregion
	
	#region Properties
	private WorldInfo worldInfo { get { return ExpansionManager.GetWorldInfo(world); } }
	#endregion
	
	#region MonoBehaviour
	private void Start()
	{
		// Start refreshes the props UI only when a toggle icon is assigned, since UpdatePropsUI
		// writes to that icon.
		if (_propsToggleIconGO != null)
		{
			if (worldInfo == null) { return; }
			UpdatePropsUI();
		}
	}
	#endregion

	#region Public Methods
	public void Toggle(bool isShown = true)
	{
		gameObject.SetActive(isShown);
	}

	public void OnTogglePropsClick()
	{
		if (worldInfo == null) { return; }

		worldInfo.ToggleEnableProps();
		UpdatePropsUI();
	}

	private void UpdatePropsUI()
	{
		if (worldInfo == null) { return; }

		_propsToggleIconGO.SetActive(worldInfo.isPropsEnabled);
		
		if (_propsUIGO != null)
			_propsUIGO.SetActive(worldInfo.isPropsEnabled);
	}
	#endregion
}
