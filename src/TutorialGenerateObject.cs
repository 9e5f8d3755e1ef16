/*
 * Spawns an object for a tutorial step. Init instantiates it from the prefab, or else from
 * objPath, under defaultParentPath and applies the local position and rotation. DoLogic finishes
 * the step at once or after duration seconds, and Reset destroys the object when doDestroyAtEnd is
 * set.
 */
using UnityEngine;
using System.Collections;

public class TutorialGenerateObject : TutorialAssistant
{
	public string objPath;
	public GameObject objPrefab;
	public string defaultParentPath;
	public bool doDestroyAtEnd = true;
	public float duration;
	[SerializeField] public Vector3 objLocalLocation;
	[SerializeField] public Vector3 objLocalRotation;
	Transform _objTransform;

	protected override void Init ()
	{
		GameObject go = null;
		// A prefab takes precedence over objPath when both are set.
		if (objPrefab != null)
		{
			go = GameObjectHelper.InstantiateObjectAndAddChild(objPrefab, defaultParentPath);
		}
		else if (!string.IsNullOrEmpty(objPath))
		{
			go = GameObjectHelper.InstantiateObjectAndAddChild(objPath, defaultParentPath);
		}

		if (go != null)
		{
			_objTransform = go.transform;
			_objTransform.localPosition = objLocalLocation;
			_objTransform.localRotation = Quaternion.Euler(objLocalRotation);
		}
	}

	protected override void DoLogic ()
	{
		base.DoLogic();

		// Only exactly zero finishes at once; any other value, negative included, goes through
		// WaitForSeconds.
		if (duration == 0f) 
		{
			OnLogicDone();
		} 
		else 
		{
			StartCoroutine(DoLogicDoneCoroutine());
		}

	}

	protected override bool CheckEssentials ()
	{
		// Null when no source was given or instantiation returned nothing.
		if (_objTransform == null)
		{
			Debug.LogError("TutorialGenerateObject:CheckEssentials - Terminate tutorial instance due to incorrect initilazion.");
			return false;
		}

		return true;
	}

	IEnumerator DoLogicDoneCoroutine()
	{
		yield return new WaitForSeconds(duration);
		OnLogicDone();
	}

	public override void Reset ()
	{
		if (_objTransform == null) { return; }

		if (doDestroyAtEnd)
		{
			Destroy(_objTransform.gameObject);
		}
	}
}
