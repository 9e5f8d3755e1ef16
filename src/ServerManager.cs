using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Requests to the game's web server (ServerSettings.DOMAIN); a reply is a JSON object.
/// </summary>
public static class ServerManager
{
	static MonoBehaviour _runner;

	/// <summary>
	/// Runs on a hidden object kept across scenes. onComplete gets the parsed reply; onFail gets the
	/// error, or the reply itself when it is not a JSON object.
	/// </summary>
	public static void Get(string path, Action<Hashtable> onComplete, Action<string> onFail = null)
	{
		if (_runner == null)
		{
			_runner = new GameObject("ServerManager").AddComponent<DontDestroyOnLoad>();
		}
		_runner.StartCoroutine(GetCoroutine(ServerSettings.DOMAIN + path, onComplete, onFail));
	}

	static IEnumerator GetCoroutine(string url, Action<Hashtable> onComplete, Action<string> onFail)
	{
		WWW www = new WWW(url);
		yield return www;

		Hashtable reply = string.IsNullOrEmpty(www.error) ? MiniJSON.jsonDecode(www.text) as Hashtable : null;
		if (reply != null)
		{
			onComplete(reply);
		}
		else if (onFail != null)
		{
			onFail(string.IsNullOrEmpty(www.error) ? www.text : www.error);
		}
	}
}
