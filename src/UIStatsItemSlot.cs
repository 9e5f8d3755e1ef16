/*
 * Shows one stat as the label's first text followed by the stat value. The first UpdateText saves
 * that prefix, so later updates replace the value rather than append to it.
 */
using UnityEngine;

public class UIStatsItemSlot : MonoBehaviour 
{
	public int slotID;
	StatsItem _statItem;

	[SerializeField] UILabel _myLabel;

	private string _text = string.Empty;

	public void Init()
	{
		Init(StatsManager.statsItemsDict[slotID]);
	}

	public void Init(StatsItem item)
	{
		_statItem = item;
		UpdateText();
	}
	
	public void UpdateText()
	{
		if(_myLabel == null)
			_myLabel = GetComponent<UILabel>();

		//Set default text
		if( string.IsNullOrEmpty(_text) )
			_text = _myLabel.text;

		_myLabel.text = _text + _statItem.statsValue;
	}
}
