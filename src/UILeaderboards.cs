/*
 * Builds a paged carousel of seven UILeaderboard pages, one per World value, with the Kills page
 * first. Each page's index is encoded in its GameObject name, so OnCenter can recover the page
 * after a swipe. The static Show and Toggle methods go through the single instance stored in Awake
 * and switch StateManager between Leaderboards and MainMenu. Prev/Next clicks and centering both
 * update _curIndex, the title and the arrow buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILeaderboards : MonoBehaviour
{
    private static UnityEngine.Events.UnityAction _onBackAction;
    [SerializeField]
    private GameObject _leaderboardPrefab = null;
    [SerializeField]
    private GameObject _gridGO = null;
    [SerializeField]
    private GameObject _prevButtonGO = null;
    [SerializeField]
    private GameObject _nextButtonGO = null;
    [SerializeField]
    private UILabel _titleLabel = null;
    private UICenterOnChild _centerOnChild = null;
    private bool _isInitialized;
    private int _curIndex = 0;
    private List<UILeaderboard> _leaderboards = new List<UILeaderboard>();
    private static UILeaderboards _instance = null;
    private World _curWorld { get { return Index2World(_curIndex); } }

    void Awake()
    {
        // Show and Toggle are static and need this instance, so Awake must run before Show is
        // called.
        _instance = this;
        _centerOnChild = _gridGO.GetComponent<UICenterOnChild>();
        _centerOnChild.onCenter = OnCenter;
        Toggle(false);
    }

    void OnEnable()
    {
        // On the first enable the seven pages are created. Later enables only refresh each page in
        // the current scope.
        for (int i = 0; i < 7; i++)
        {
            if (!_isInitialized)
            {
                World w = (World)i;
                GameObject leaderboardGO = NGUITools.AddChild(_gridGO, _leaderboardPrefab);
                UILeaderboard leaderboard = leaderboardGO.GetComponent<UILeaderboard>();
                // The Kills page goes to the front as "World0", and the others are named
                // World(i+1). Names match list positions only while World.Kills is the last of the
                // seven values.
                if (w == World.Kills)
                {
                    leaderboard.SetIsFloatScore(false);
                    leaderboardGO.name = "World0";
                    _leaderboards.Insert(0, leaderboard);
                }
                else
                {
                    leaderboardGO.name = "World" + (i + 1);
                    _leaderboards.Add(leaderboard);
                }
                leaderboard.UpdateLeaderboard(w);
            }
            else
            {
                _leaderboards[i].UpdateLeaderboard();
            }
        }
        CenterPreferedLeaderboard();
        _isInitialized = true;
    }

    void Start()
    {
        UpdateTitle();
        TogglePrevNextButtons();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape)) OnHideClick();
    }

    private void CenterPreferedLeaderboard()
    {
        if(QuickOnlineGameManager.isPracticeMode)
        {
            // Index 0 is the Kills page, so world n sits at page n+1.
            _curIndex = (int)(ExpansionManager.curActiveWorld) + 1;
            // OnCenter skips the index it already holds, so the title and buttons follow it here.
            UpdateTitle();
            TogglePrevNextButtons();
            StartCoroutine(WaitAndCenterOnCoroutine(_curIndex));
        }
        else
        {
            StartCoroutine(WaitAndCenterOnCoroutine(0));
        }
    }

    private IEnumerator WaitAndCenterOnCoroutine(int index)
    {
        // Centering is put off by one frame after the pages are set up.
        yield return null;
        _centerOnChild.CenterOn(_leaderboards[index].transform);
    }

    void OnCenter(GameObject centeredObject)
    {
        // A page named "World3" gives index 3, which Index2World maps to (World)2.
        int i = int.Parse(centeredObject.name.Replace("World", string.Empty));
        if (_curIndex == i) return;

        _curIndex = i;
        UpdateTitle();
        TogglePrevNextButtons();

    }

    private void UpdateTitle()
    {
        if (_curWorld == World.Kills)
        {
            _titleLabel.text = StringHelper.Localize("Party Most Kills");
        }
        else
        {
            _titleLabel.text = StringHelper.Localize("Classic Survival {0}",StringHelper.Localize(StringHelper.CamelCase2Space(_curWorld.ToString())));
        }
    }

    private void UpdatePage()
    {
        _centerOnChild.CenterOn(_leaderboards[_curIndex].transform);
        UpdateTitle();
        TogglePrevNextButtons();
    }

    /// <summary>
    /// Pages span indices 0 to 6, so the arrows hide at either end.
    /// </summary>
    private void TogglePrevNextButtons()
    {
        _prevButtonGO.SetActive(_curIndex > 0);
        _nextButtonGO.SetActive(_curIndex < 6);
    }

    public static void Show(UnityEngine.Events.UnityAction onBack)
    {
        _onBackAction = onBack;
        Toggle();
    }

    /// <summary>
    /// Hiding also returns the state to MainMenu.
    /// </summary>
    private static void Toggle(bool isShown = true)
    {
        _instance.gameObject.SetActive(isShown);
        StateManager.Set(isShown ? State.Leaderboards : State.MainMenu);
    }

    /// <summary>
    /// Reverses the page layout: 0 maps to Kills, and any other index i maps to (World)(i-1).
    /// </summary>
    private World Index2World(int i)
    {
        if (i == 0) return World.Kills;
        return (World)(i - 1);
    }

    #region OnClicks
    public void OnPrevClick()
    {
        if (_curIndex > 0)
        {
            _curIndex--;
            UpdatePage();
        }
    }

    public void OnNextClick()
    {
        print(_curIndex);
        if (_curIndex < 6)
        {
            _curIndex++;
            UpdatePage();
        }
    }

    public void OnHideClick()
    {
        Toggle(false);
        if (_onBackAction != null) _onBackAction();

    }
    #endregion OnClicks
}
