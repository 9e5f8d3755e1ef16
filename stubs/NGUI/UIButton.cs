// Stand-in for NGUI's UIButton and UIEventTrigger: on the "OnClick" message (a tap) they run their onClick delegates.
using System.Collections.Generic;
using UnityEngine;

[StandIn]
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	Behaviour hitArea { get { return (Behaviour)GetComponent<Collider>() ?? GetComponent<Collider2D>(); } }

	/// <summary>A button is tappable while it and its collider are enabled; disabling turns the collider off.</summary>
	public bool isEnabled
	{
		get { var area = hitArea; return enabled && (area == null || area.enabled); }
		set
		{
			var area = hitArea;
			if (area != null) area.enabled = value;
			else enabled = value;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		var was = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = was;
	}
}

[StandIn]
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
