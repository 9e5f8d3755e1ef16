using UnityEngine;

/// <summary>
/// Hints shown while a party game is being found.
/// </summary>
public static class LoadingHintManager
{
	static readonly string[] HINTS = {
		Constants.MSG_DEFAULT_DESC_RANK_SHIPS,
		Constants.MSG_HINT_GET_RANK_SHIPS,
		Constants.MSG_HINT_GET_UNLOCK_KEY_SHIPS
	};

	/// <summary>
	/// A random hint, localized.
	/// </summary>
	public static string hint { get { return StringHelper.Localize(HINTS[Random.Range(0, HINTS.Length)]); } }
}
