using System.Collections.Generic;

/// <summary>
/// Pseudo-random distribution kept per key: the n-th try since the last success succeeds with
/// chance × n, so a run of failures raises the odds and a success resets them.
/// </summary>
public static class RandomHelper
{
	static Dictionary<string, int> _triesByKey = new Dictionary<string, int>();

	public static void Init()
	{
		_triesByKey.Clear();
	}

	/// <summary>
	/// Starts a key at its first try; a key already known keeps its count.
	/// </summary>
	public static void AddRandomData(string key, float chance)
	{
		if (!_triesByKey.ContainsKey(key))
		{
			_triesByKey[key] = 1;
		}
	}

	public static bool RandomSuccessCheck(string key, float chance)
	{
		AddRandomData(key, chance);
		int tries = _triesByKey[key];
		bool success = UnityEngine.Random.value < chance * tries;
		_triesByKey[key] = success ? 1 : tries + 1;
		return success;
	}
}
