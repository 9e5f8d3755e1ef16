using UnityEngine;

public class UIGamePlay : MonoBehaviour {
	
	public static UIGamePlay _instance;
	
	/// <summary>
	/// Captured once in Awake as a world position; it is not updated if the label moves afterwards.
	/// </summary>
	public static  Vector3 scoreLabelPosition {
		get;
		private set;
	}
	
	[SerializeField] UILabel 	_gamePlayScoreLabel;
	[SerializeField] GameObject	_everyplayIconGO;
	
	// Use this for initialization
	void Awake () {
		_instance = this;
		scoreLabelPosition = _gamePlayScoreLabel.transform.position;
		
		// Hidden at start; the caller shows it when play begins.
		Toggle(false);
		
		QOGameManager.decidedIsSingleGameEvent += SetEveryPlayIcon;
	}
	
	void OnDestroy() {
		QOGameManager.decidedIsSingleGameEvent -= SetEveryPlayIcon;
	}
	
	public static void Toggle(bool isShown = true) {
		// Throws if no instance exists yet, unlike SetScore.
		_instance.gameObject.SetActive(isShown);
	}
	
	public static void SetScore(float score = -1) { // use SetScore(-1) to clear score
		if (_instance == null) return; // this prevents "possible leak of instance of type x" error due to the script will create new instances after finishing OnApplicationQuit.
		if (score < 0) {
			_instance._gamePlayScoreLabel.text = string.Empty;
		} else {
			// The "F" format uses two decimals by default; for example, a score of 12 is shown as
			// 12.00.
			_instance._gamePlayScoreLabel.text = score.ToString("F");
		}
	}
	
	#region EveryPlay
	public static void SetEveryPlayIcon() {
		// The Everyplay icon shows only in single games with Everyplay enabled.
		ToggleEveryPlayIcon(QOGameManager.isSingleGame && EveryplayManager.isEnabled);
	}
	
	static void ToggleEveryPlayIcon(bool isShown = true) {
		_instance._everyplayIconGO.SetActive(isShown);
	}
	
	#endregion
}
