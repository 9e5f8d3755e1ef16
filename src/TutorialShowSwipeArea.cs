/*
 * Declares a tutorial step that adds nothing to what TutorialAssistant provides.
 */
using UnityEngine;

public class TutorialShowSwipeArea : TutorialAssistant {
}
