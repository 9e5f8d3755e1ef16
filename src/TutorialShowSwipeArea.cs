using UnityEngine;

/// <summary>
/// No behaviour beyond the base TutorialAssistant.
/// </summary>
public class TutorialShowSwipeArea : TutorialAssistant {
}
