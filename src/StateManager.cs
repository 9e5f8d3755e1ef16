/*
 * Tracks the current screen state, ending and beginning analytics pages on each change, showing
 * the banner ad only on the single-player ending and notifying tutorials on entering the main
 * menu.
 */
using UnityEngine;

public static class StateManager {
    public static State curState { get; private set; }
    public static void Set (State state) {
        // Setting the current state again does nothing, so no duplicate analytics pages are
        // logged; leaving TransitionScene closes no page.
        if (curState == state) return;
        if (curState != State.TransitionScene) GameAnalytics.EndPage(curState);
        curState = state;
        AdsManager.ToggleBannerAd(state == State.SingleEnding);
        GameAnalytics.BeginPage(curState);
        
        if (curState == State.MainMenu) {
            TutorialManager.SendTriggersToCurrentTutorial(TutorialAssistant.Trigger.EnterManimenuState);
        }
    }
    public static bool Compare (State state) {
        return curState == state;
    }
}
