/*
 * Shows the shared tutorial panel with hand and text at configured transforms. The step finishes
 * immediately, or after hidePanelAfter seconds with the panel hidden first.
 */
using UnityEngine;
using System.Collections;

public class TutorialHighlight : TutorialAssistant
{
	[SerializeField] public Vector3 panelLocation;
	[SerializeField] public Vector3 handLocation;
	[SerializeField] public Vector3 textLocation;
	[SerializeField] public Vector3 panelRotation;
	[SerializeField] public Vector3 handRotation;
	[SerializeField] public Vector3 textRotation;
	/// <summary>
	/// Has no initializer, so it is Vector3.zero unless set in the inspector.
	/// </summary>
	[SerializeField] public Vector3 handScale;
	public string text;
	public float hidePanelAfter;
	public bool isHandEnable = true;

	TutorialPanel _tp;

	protected override void Init ()
	{
		_tp = TutorialPanel.GetTutorialPanel();
		if (_tp == null)
		{
			Debug.LogError("TutorialHighlight::Init() >> Can't get TutorialPanel instance.");
			return;
		}
		
		_tp.TogglePanel(false);
	}
	
	protected override void DoLogic ()
	{
		base.DoLogic();

		_tp.SetTransform(
			panelLocation, handLocation, textLocation, 
			panelRotation, handRotation, textRotation,
			handScale
			);
		
		_tp.SetTextLabel(text);
		_tp.TogglePanel(true);
		// The hand is toggled after the panel is shown and its transforms are applied.
		_tp.ToggleHandSprite(isHandEnable);

		// At zero, OnLogicDone runs while the panel stays visible; only Reset hides it later.
		if (hidePanelAfter == 0f)
		{
			OnLogicDone();
		}
		else
		{
			StartCoroutine(HideIndicatorCoroutine());
		}
	}
	
	protected override bool CheckEssentials ()
	{
		if (_tp == null)
		{
			Debug.LogError("TutorialHighlight::CheckEssentials() >> Terminate tutorial instance due to incorrect initilazion.");
			return false;
		}

		return true;
	}

	public override void Reset ()
	{
		if (_tp == null) { return; }

		_tp.ResetPanel();
		_tp.TogglePanel(false);
	}

	IEnumerator HideIndicatorCoroutine()
	{
		yield return new WaitForSeconds(hidePanelAfter);
		_tp.TogglePanel(false);
		OnLogicDone();
	}
}
