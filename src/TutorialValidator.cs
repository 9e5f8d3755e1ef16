/*
 * Decides when each tutorial may start, with optional hooks that run when it starts and ends.
 * Several validators first read a PlayerPrefs completion flag; when it is 1, they mark the
 * tutorial completed in TutorialManager and return false.
 */
using UnityEngine;

public abstract class TutorialValidator {
	public abstract bool IsValidated();
	public virtual void OnTutorialStart() {}
	public virtual void OnTutorialComplete() {}
}

public class TutValidatorControl : TutorialValidator {
	
	/// <summary>
	/// Always returns false, so this validator never triggers its tutorial; its part is the
	/// completion hook, which sets a game flag and loads a new main scene.
	/// </summary>
	public override bool IsValidated() {
		return false;
	}
	
	public override void OnTutorialComplete() {
		
		GameManager.isJustFinishedControlTutorial = true;
		TutorialManager.LoadNewMainScene();
	}
	
}

public class TutValidatorTokenRedeem : TutorialValidator {
	
	public override bool IsValidated() {
		
		if (PlayerPrefs.GetInt(TutorialAssistant.TutorialEventKey.TOKEN_REDEEM_COMPLETED.ToString()) == 1) {
			TutorialManager.SetIsTutorialCompleted(TutorialManager.tutorial_TokenRedeem.id, true);
			return false;
		}
		
		// After death x number of times, triggers this.
		if (StateManager.Compare(State.SingleEnding) && GameManager.totalPlayedAllTime >= 2 && TokenManager.GetTokenAmount(15) > 0) {
			return true;
		}
		
		if (StateManager.Compare(State.MainMenu) && !UIMessageBox.isShown && !UINoticeBoard.isShown && TokenManager.GetTokenAmount(15) > 0) {
			return true;
		}
		
		return false;
	}
	
	public override void OnTutorialStart() {
		UIFlyerShop.ResetToFirstPage();
	}
}

public class TutValidatorClawMachine : TutorialValidator {
	
	public override bool IsValidated() {
		
		if (PlayerPrefs.GetInt(TutorialAssistant.TutorialEventKey.CLAW_MACHINE_COMPLETED.ToString()) == 1) {
			TutorialManager.SetIsTutorialCompleted(TutorialManager.tutorial_ClawMachine.id, true);
			return false;
		}
				
		// On death, we check if the total play is greater than or equal to 10.
		if (StateManager.Compare(State.SingleEnding) && GameManager.totalPlayedAllTime >= 10 && TutorialManager.tutorial_ClawMachine != null && TutorialManager.tutorial_ClawMachine.isCompleted == false) {
			return true;
		}
		
		if (StateManager.Compare(State.MainMenu) && !UIMessageBox.isShown && !UINoticeBoard.isShown && GameManager.totalPlayedAllTime >= 2 && TutorialManager.tutorial_ClawMachine != null && TutorialManager.tutorial_ClawMachine.isCompleted == false) {
			return true;
		}
		
		return false;
	}
}

public class TutValidatorComboUnlock : TutorialValidator {
	
	public override bool IsValidated() {
		if (PlayerPrefs.GetInt(TutorialAssistant.TutorialEventKey.COMBO_UNLOCK_COMPLETED.ToString()) == 1) {
			TutorialManager.SetIsTutorialCompleted(TutorialManager.tutorial_ComboUnlock.id, true);
			return false;
		}
		
        FlyerItem comboFlyer = FlyerDatabase.GetItem(FlyerID.PaperPlane);
		// On meeting requirements, we need to by pass the following conditions to make sure that user will be completed this.
		if ((StateManager.Compare(State.MainMenu) && !UIMessageBox.isShown && !UINoticeBoard.isShown) || StateManager.Compare(State.SingleEnding)) {
			if (MoneyManager.CheckCoins(100) && TutorialManager.tutorial_TokenRedeem != null 
				&& TutorialManager.tutorial_TokenRedeem.isCompleted == true && comboFlyer != null && comboFlyer.isOwned == true) {
				return true;
			}
		}
		return false;
	}
	
	public override void OnTutorialStart() {
		UIFlyerShop.ResetToFirstPage();
	}
}
