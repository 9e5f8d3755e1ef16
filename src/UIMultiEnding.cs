/*
 * Runs the end-of-round results panel through a single static instance that Awake registers and
 * hides. Show reads the round's player count, grants rank reward coins by score and places the
 * winner's icon. It then builds one EndingSlotData per human plane, adds robot rows when one human
 * faces several robots, and fills the slot arrays in order of coins gained. Each icon is either a
 * flat flyer sprite or a newly instantiated flyer model moved to the UI layer, and every model
 * made is tracked so ClearPlayerList can destroy it before the next fill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMultiEnding : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static methods dereference it, so the panel must have awakened before they
    /// are called.
    /// </summary>
    static UIMultiEnding _instance;

    [SerializeField] SpriteRenderer winnerSprite;
    [SerializeField] Transform winnerComboIconHolderTF;
    [SerializeField] UILabel winnerScoreLabel;

    [SerializeField] SpriteRenderer[] playerPlaneSpriteList;
    [SerializeField] Transform[] playerComboIconHolderTFList;
    [SerializeField] UILabel[] playerTotalKillLabelList;
    [SerializeField] UILabel[] playerWincountLabelList;
    [SerializeField] UILabel[] playerScoreLabelList;
    [SerializeField] UILabel[] playerCoinsGainLabelList;

    List<GameObject> _generatedComboIconGOs = new List<GameObject>();

    void Awake()
    {
        _instance = this;
        Hide();
        // Centres the panel on its parent's origin.
        transform.localPosition = Vector3.zero;
    }

    static void Toggle(bool isShown = true)
    {
        _instance.gameObject.SetActive(isShown);
    }

    public static void Show()
    {
        int playerCount = 0;
        if (DSGameManager.instance != null)
            playerCount = DSGameManager.instance.gameRoundPlayerCount;
        else if (QOGameManager.instance != null)
            playerCount = QOGameManager.instance.gameRoundPlayerCount;
        // With no round data, nothing is granted or shown and the panel keeps its current
        // visibility.
        if (playerCount == 0) return;

        UIMiddleText.Hide();

        Toggle(true);

        MSOnlinePlane.CleanAllPlaneList();
        // The same list object as allPlanes, left in its own order; only the reward and the winner
        // use the score order.
        List<MSOnlinePlane> playerList = MSOnlinePlane.allPlanes;
        List<MSOnlinePlane> localSortPlayerList = MSOnlinePlane.allPlanes.OrderByDescending(item => item.score).ToList();
        MSOnlinePlane winnerPlayer = localSortPlayerList.FirstOrDefault();

        // Rank reward table: 2 players gives the winner 2 coins; 3 players gives 3 to first and 1
        // to second; 4 players gives 5 and 2. Any other count, or no plane left, grants nothing. This runs before the
        // slot data is built so that totalCoinEarned already includes the reward.
        switch (winnerPlayer != null ? playerCount : 0)
        {
            case 2:
                GainRankRewardCoin(localSortPlayerList[0], 2);
                break;
            case 3:
                GainRankRewardCoin(localSortPlayerList[0], 3);
                if (localSortPlayerList.Count > 1)
                {
                    GainRankRewardCoin(localSortPlayerList[1], 1);
                }
                break;
            case 4:
                GainRankRewardCoin(localSortPlayerList[0], 5);
                if (localSortPlayerList.Count > 1)
                {
                    GainRankRewardCoin(localSortPlayerList[1], 2);
                }
                break;
        }

        // The error is only logged: an empty list fills no slots, and SetPlaneIcon returns on a
        // null winner.
        if (playerList == null || playerList.Count <= 0 || winnerPlayer == null)
        {
            Debug.LogError("UIMultiEnding:Show - playerList is null or empty");
        }

        // Clearing first destroys the previous round's combo models so they do not pile up in the
        // holders.
        ClearPlayerList();
        _instance.SetPlaneIcon(winnerPlayer, _instance.winnerSprite,
            _instance.winnerComboIconHolderTF);

        List<EndingSlotData> dataList = new List<EndingSlotData>();
        for (int i=0; i<playerList.Count; i++)
        {
            EndingSlotData sData = new EndingSlotData(playerList[i]);
            dataList.Add(sData);
        }

        // Robot rows are added only with exactly one human and at least two robots, so 1 human
        // plus 3 robots makes 4 rows. RobotMaker.instance must exist whenever exactly one human is
        // listed.
        if (playerList.Count == 1 && RobotMaker.instance.allRobots != null
            && RobotMaker.instance.allRobots.Count > 1)
        {
            foreach (var robot in RobotMaker.instance.allRobots)
            {
                RobotPlane robotPlane = robot.GetComponent<RobotPlane>();
                if (robotPlane != null)
                {
                    EndingSlotData sData = new EndingSlotData(robotPlane);
                    dataList.Add(sData);
                }
            }
        }

        // Rows are ranked by coins gained, not score, so a robot's fixed 5 coins can place it
        // above the human.
        dataList = dataList.OrderByDescending(item => item.coinsGained).ToList();

        for (int j = 0; j < dataList.Count; j++)
        {
            // Rows beyond the sprite array's length are dropped. The other per-slot arrays are
            // also indexed by j, so they must be at least as long.
            if (j >= _instance.playerPlaneSpriteList.Length)
            {
                Debug.LogError("UIMultiEnding:Show - Player number overload.");
                break;
            }
            _instance.SetSlotDataIcon(dataList[j], _instance.playerPlaneSpriteList[j],
                _instance.playerComboIconHolderTFList[j]);
            _instance.playerWincountLabelList[j].text = StringHelper.Localize("Wins: {0}", dataList[j].totalWinCount);
            // Re-shows the coin group that ClearPlayerList hid.
            _instance.playerCoinsGainLabelList[j].transform.parent.gameObject.SetActive(true);
            _instance.playerCoinsGainLabelList[j].text = "x " + dataList[j].coinsGained;
        }
    }

    public static void ShowAfterTime(float duration)
    {
        if (_instance != null)
            GameManager.instance.StartCoroutine(_instance.ShowAfterTimeCoroutine(duration));
    }

    /// <summary>
    /// Show fills the rows and grants coins immediately, then the panel is hidden and reappears
    /// after the delay. It runs on the game manager, as the hidden panel can run no coroutine.
    /// </summary>
    IEnumerator<WaitForSeconds> ShowAfterTimeCoroutine(float duration)
    {
        Show();
        Hide();
        yield return new WaitForSeconds(duration);
        Toggle(true);
    }

    static void GainRankRewardCoin(MSOnlinePlane plane, int num)
    {
        // Only the local plane's wallet gains the coins, but every rewarded plane's
        // totalCoinEarned rises, and the slot rows display that total.
        if (plane.GetComponent<NetworkView>().isMine)
            MoneyManager.AddCoins(num, true);
        plane.totalCoinEarned += num;
    }

    static void ClearPlayerList()
    {
        for (int i = 0; i < _instance.playerPlaneSpriteList.Length; i++)
        {
            _instance.playerPlaneSpriteList[i].sprite = null;
        }

        // The bound comes from the kill-label array, but win-count and coin labels are indexed
        // here, so those arrays must be at least as long.
        for (int i = 0; i < _instance.playerTotalKillLabelList.Length; i++)
        {
            _instance.playerWincountLabelList[i].text = string.Empty;
            _instance.playerCoinsGainLabelList[i].transform.parent.gameObject.SetActive(false);
        }

        for (int i = 0; i < _instance._generatedComboIconGOs.Count; i++) //clear generatedComboIconGO
        {
            // A Unity object that is already destroyed compares equal to null and is skipped.
            if (_instance._generatedComboIconGOs[i] != null)
                Destroy(_instance._generatedComboIconGOs[i]);
        }
        _instance._generatedComboIconGOs.Clear();
    }

    void SetPlaneIcon(MSOnlinePlane plane, SpriteRenderer spriteRenderer, Transform comboIconHolderTF)
    {
        if (plane == null) return;

        FlyerItem item = plane.flyerItem;
        GameObject comboIconGO = null;
        if (item != null && plane.canActivateCombo && comboIconHolderTF != null)
        {
            comboIconGO = GetComboIconGO(item);
        }

        if (comboIconGO == null)
        {
            // Falls back to the flat sprite when the plane has no flyer, cannot combo, has no
            // holder, or no model was made.
            spriteRenderer.sprite = plane.flyerItemSprite;
        }
        else
        {
            // Assigning parent keeps the world placement, so local position, scale and rotation
            // are reset afterwards to fit the holder.
            comboIconGO.transform.parent = comboIconHolderTF;
            comboIconGO.transform.localPosition = Vector3.zero;
            comboIconGO.transform.localScale = Vector3.one;
            comboIconGO.transform.localRotation = Quaternion.identity;

            // Tracked once so that ClearPlayerList destroys it on the next fill.
            if (!_generatedComboIconGOs.Contains(comboIconGO))
                _generatedComboIconGOs.Add(comboIconGO);
        }
    }

    void SetRobotIcon(RobotPlane plane, SpriteRenderer spriteRenderer, Transform comboIconHolderTF)
    {
        FlyerItem item = plane.myFlyer;
        GameObject comboIconGO = null;
        if (item != null && plane.isHighLevelRobot && comboIconHolderTF != null)
        {
            comboIconGO = GetComboIconGO(item);
        }

        if (comboIconGO == null)
        {
            spriteRenderer.sprite = plane.myFlyer.sprite;
        }
        else
        {
            comboIconGO.transform.parent = comboIconHolderTF;
            comboIconGO.transform.localPosition = Vector3.zero;
            comboIconGO.transform.localScale = Vector3.one;
            comboIconGO.transform.localRotation = Quaternion.identity;

            if (!_generatedComboIconGOs.Contains(comboIconGO))
                _generatedComboIconGOs.Add(comboIconGO);
        }
    }

    void SetSlotDataIcon(EndingSlotData slotData, SpriteRenderer spriteRenderer, Transform comboIconHolderTF)
    {
        FlyerItem item = slotData.myFlyer;
        GameObject comboIconGO = null;
        // Combo models appear for human planes that can combo and for high-level robots; all
        // others get the flat sprite.
        if (item != null && slotData.isComboEnabled && comboIconHolderTF != null)
        {
            comboIconGO = GetComboIconGO(item);
        }

        if (comboIconGO == null)
        {
            spriteRenderer.sprite = slotData.myFlyer.sprite;
        }
        else
        {
            comboIconGO.transform.parent = comboIconHolderTF;
            comboIconGO.transform.localPosition = Vector3.zero;
            comboIconGO.transform.localScale = Vector3.one;
            comboIconGO.transform.localRotation = Quaternion.identity;

            if (!_generatedComboIconGOs.Contains(comboIconGO))
                _generatedComboIconGOs.Add(comboIconGO);
        }
    }

    GameObject GetComboIconGO(FlyerItem item)
    {
        if (item == null)
            return null;

        // A null result is returned as is, which sends the caller to the flat sprite.
        GameObject newFlyerGO = FlyerManager.InstantiateFlyer(item);
        if (newFlyerGO != null)
        {
            ChangeToUILayerRecursively(newFlyerGO);
        }

        //Turn on Combo root's renderers for all roots immediately
        if (newFlyerGO != null)
        {
            // Passing true also finds inactive ComboPart objects; each one's direct child named
            // Root is activated.
            ComboPart[] comboParts = newFlyerGO.GetComponentsInChildren<ComboPart>(true);
            if (comboParts != null)
            {
                for (int i = 0; i < comboParts.Length; i++)
                {
                    var tfRoot = comboParts[i].transform.Find("Root");
                    if (tfRoot != null)
                    {
                        tfRoot.gameObject.SetActive(true);
                    }
                }
            }
        }
        return newFlyerGO;
    }

    void ChangeToUILayerRecursively(GameObject go)
    {
        if (go == null)
            return;

        // Includes inactive children, so objects activated later are already on the UI layer.
        Transform[] trans = go.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in trans)
        {
            t.gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }

    public static void Hide()
    {
        Toggle(false);
    }

    public void OnHomeClick()
    {
        QuickOnlineGameManager.instance.QuitGame();
    }
}

/// <summary>
/// A snapshot of one result row, so human planes and robots are ranked and drawn the same way.
/// </summary>
public class EndingSlotData
{
    public FlyerItem myFlyer;
    public int totalWinCount;
    public int coinsGained;
    public bool isComboEnabled = false;

    public EndingSlotData(MSOnlinePlane onlinePlane)
    {
        myFlyer = onlinePlane.flyerItem;
        totalWinCount = onlinePlane.totalWinCount;
        coinsGained = onlinePlane.totalCoinEarned;
        isComboEnabled = onlinePlane.canActivateCombo;
    }

    public EndingSlotData(RobotPlane robotPlane)
    {
        myFlyer = robotPlane.myFlyer;
        totalWinCount = 0;
        // Robots get fixed values: zero wins, plus 5 coins and a combo model when high level, or 2
        // coins and the flat sprite otherwise. These match the coins a dying robot spawns.
        coinsGained = robotPlane.isHighLevelRobot ? 5 : 2;
        isComboEnabled = robotPlane.isHighLevelRobot ? true : false;
    }
}
