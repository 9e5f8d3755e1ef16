/*
 * Runs one tutorial made of registered assistants. On Start it registers itself with
 * TutorialManager, and its first Update enables every assistant once. It ends when the progress
 * count reaches the assistant count or any assistant reports a failure. Ending resets every
 * assistant, enables nextTutorial or tells the manager the tutorial is finished, and destroys this
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialInstance : MonoBehaviour
{
	public TutorialInstance nextTutorial;

	List<TutorialAssistant> _assistants = new List<TutorialAssistant>(); 

	int _progressCounter;
	int _assistantFailCounter;
	bool _isRunning;
	public bool isRunning
	{
		get { return _isRunning; }
	}

	void Start ()
	{
		Init();
	}

	void StartTutorial()
	{
		// This guard means the assistants are enabled only on the first Update.
		if (_isRunning)
		{
			return;
		}

		for (int i = 0, count = _assistants.Count; i < count; i++)
		{
			_assistants[i].enabled = true;
		}
		
		_isRunning = true;
	}

	void EndTutorial()
	{
		Reset();
		ResetAssistants();

		if (nextTutorial != null)
		{
			nextTutorial.enabled = true;
		}
		else
		{
			TutorialManager.EndCurrentTutorial();
		}

		Destroy(gameObject);
	}

	public void RegisterAssistant(TutorialAssistant ta)
	{
		if (_assistants == null)
		{
			_assistants = new List<TutorialAssistant>();
		}

		if (ta == null || _assistants.Contains(ta))
		{
			return;
		}

		_assistants.Add(ta);
	}

	public void ProgressIncreament()
	{
		_progressCounter++;
	}

	public void AssistantFail()
	{
		_assistantFailCounter++;
	}

	void Init ()
	{
		TutorialManager.RegisterCurrentTutorialInstance(this);
	}

	void Reset()
	{

	}

	void ResetAssistants ()
	{
		if (_assistants == null && _assistants.Count == 0)
		{
			return;
		}

		for (int i = 0; i < _assistants.Count; i++)
		{
			_assistants[i].Reset();
		}
	}

	void Update ()
	{
		StartTutorial();
		// With three assistants, it ends after the third ProgressIncreament; with none registered,
		// it ends on the first Update.
		if (_progressCounter == _assistants.Count || _assistantFailCounter > 0)
		{
			EndTutorial();
		}
	}
}
