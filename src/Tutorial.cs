using System;
using UnityEngine;

/// <summary>
/// One tutorial: its completion flag, the validator that says when it may start, and the loaded
/// prefab (Resources "Tutorials/" + fileName) with the running TutorialInstance.
/// </summary>
public class Tutorial
{
	public readonly int id;
	public readonly string fileName;
	public readonly TutorialValidator validator;

	GameObject _tutorialGO;
	TutorialInstance _currentInstance;

	public Tutorial(int id, string fileName, Type validatorType)
	{
		this.id = id;
		this.fileName = fileName;
		validator = (TutorialValidator)Activator.CreateInstance(validatorType);
	}

	public bool isCompleted { get { return TutorialManager.CheckTutorialCompleted(id); } }

	public bool isValidated { get { return validator.IsValidated(); } }

	public bool isRunning { get { return _currentInstance != null && _currentInstance.isRunning; } }

	/// <summary>
	/// The loaded tutorial, or the registered instance's object for one placed in a scene. While
	/// neither exists this is TutorialManager's object, which holds no assistants, so triggers sent
	/// to a tutorial that is not loaded reach nothing.
	/// </summary>
	public GameObject tutorialGO
	{
		get { return _tutorialGO != null ? _tutorialGO : TutorialManager.instance.gameObject; }
	}

	public bool LoadTutorial()
	{
		GameObject prefab = Resources.Load("Tutorials/" + fileName) as GameObject;
		if (prefab == null)
		{
			return false;
		}
		_tutorialGO = UnityEngine.Object.Instantiate(prefab);
		validator.OnTutorialStart();
		return true;
	}

	public void RegisterCurrentInstance(TutorialInstance current)
	{
		_currentInstance = current;
		if (_tutorialGO == null)
		{
			_tutorialGO = current.gameObject;
		}
	}

	/// <summary>
	/// Removes what is left of the loaded tutorial.
	/// </summary>
	public void Reset()
	{
		if (_tutorialGO != null)
		{
			UnityEngine.Object.Destroy(_tutorialGO);
		}
		_tutorialGO = null;
		_currentInstance = null;
	}
}
