/*
 * Switches QuickOnlineGameManager.isPracticeMode between practice and party play. Players may
 * leave practice only when they own at least five flyers. An attention animation plays until a
 * click stops it, and PlayerPrefs remembers that click.
 */
using UnityEngine;

[RequireComponent(typeof(Animation), typeof(Collider))]
public class UIPracticeModeToggle : MonoBehaviour
{
    const string PREF_ICON_POPPED = "PracticeModeToggleIconPopped";
    const int LIMIT_SPACESHIP_COUNT_FOR_PARTY = 5;

    [SerializeField] GameObject _onlineModeButtonGO;
    [SerializeField] GameObject _practiceModeButtonGO;

    bool _isInitialized;

    bool _partyAllowed
    {
        get
        {
            return FlyerManager.numOwned >= LIMIT_SPACESHIP_COUNT_FOR_PARTY;
        }
    }

    bool _isIconPopped
    {
        get
        {
            // A missing key reads as 0, so the icon counts as not yet popped.
            return PlayerPrefs.GetInt(PREF_ICON_POPPED) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(PREF_ICON_POPPED, value ? 1 : 0);
        }
    }

    void OnEnable()
    {
        // Start has not run on the first enable, so checks wait until Start has set up the
        // buttons.
        if (_isInitialized)
            CheckPartyModeAllowed();
    }

    void Start()
    {
        UpdateButtons();
        CheckPartyModeAllowed();
        _isInitialized = true;
    }

    void CheckPartyModeAllowed()
    {
        if (ExpansionManager.curWorldInfo == null)
            return;

        if (!_isIconPopped && _partyAllowed)
            GetComponent<Animation>().Play();

        // A player outside practice who no longer qualifies is forced back. OnClick's guard only
        // blocks leaving practice, so here it flips the flag to practice.
        if (!QuickOnlineGameManager.isPracticeMode && !_partyAllowed)
            OnClick();
    }

    void OnClick()
    {
        if (QuickOnlineGameManager.isPracticeMode && !_partyAllowed)
        {
            UIConfirm.Show(StringHelper.Localize("Only skillful players are allowed to enter party. Obtain total {0} spaceships to be qualified!", LIMIT_SPACESHIP_COUNT_FOR_PARTY), null, "OK");
            return;
        }

        QuickOnlineGameManager.isPracticeMode = !QuickOnlineGameManager.isPracticeMode;

        var animation = GetComponent<Animation>();
        if (animation.isPlaying)
        {
            // Clicking while the animation plays marks it as seen for good.
            _isIconPopped = true;
            GetComponent<Animation>().Stop();
        }

        UpdateButtons();
    }

    void UpdateButtons()
    {
        _practiceModeButtonGO.SetActive(QuickOnlineGameManager.isPracticeMode);
        _onlineModeButtonGO.SetActive(!QuickOnlineGameManager.isPracticeMode);
        UIMainMenuButtons.ToggleWeaponShop(!QuickOnlineGameManager.isPracticeMode);
    }
}
