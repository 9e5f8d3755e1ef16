using UnityEngine;
using System.Collections;

public class ClawHelper : MonoBehaviour
{
    #region Attributes

    private const float
        CLAW_GRIP_CHANCE = 11.895E-2f;

    private const string
        CLAW_GRIP_RANDOM_KEY = "ClawGrip";

    [SerializeField]
    private bool
        _fullLuck;

    public BoxCollider2D
        luckBox, superUnluckyBox, superUnluckyBoxL;

    private int _totalGame;
    #endregion

    #region Method
    /// <summary>
    /// Unity3D:Awake
    /// </summary>
    void Awake()
    {
        // The game count persists across sessions and drives the luck schedule in LuckEnforcer.
        _totalGame = PlayerPrefs.GetInt("TotalClawGame");
    }

    /// <summary>
    /// Unity3D:Start
    /// </summary>
    void Start()
    {
        // Set up a single random data
        RandomHelper.AddRandomData(CLAW_GRIP_RANDOM_KEY, CLAW_GRIP_CHANCE);
    }

    /// <summary>
    /// Go to release position
    /// </summary>
    public void GoToReleasePosition()
    {
        UIClawMachine.MoveToDropPosition();
    }

    #region luck

    /// <summary>
    /// To make player have on average 1st attempts at claw machine 12% luck
    /// </summary>
    public void LuckEnforcer()
    {
        int nextLuckCounter = PlayerPrefs.GetInt("NEXTLUCKCOUNTER", 2);
        // Only an exact match triggers. By default the first lucky game is game index 2. Range(12,
        // 21) then yields 12 to 20, so after a lucky game 2 the next is game 14 to 22.
        if (_totalGame == nextLuckCounter)
        {
            luckBox.enabled = true;
            nextLuckCounter = _totalGame + UnityEngine.Random.Range(12, 21);
            PlayerPrefs.SetInt("NEXTLUCKCOUNTER", nextLuckCounter);
        }
        else luckBox.enabled = false;

        // _fullLuck forces the luck box on without changing the saved schedule.
        if (_fullLuck) luckBox.enabled = true;

        // This is incremented after the check, so the comparison above uses the count of games
        // played before this one.
        _totalGame++;
        PlayerPrefs.SetInt("TotalClawGame", _totalGame);
    }

    /// <summary>
    /// reset the enchance collider
    /// </summary>
    public void ResetClaw()
    {
        superUnluckyBox.enabled = true;
        superUnluckyBoxL.enabled = true;
    }
    #endregion

    #region Unluck

    /// <summary>
    /// To make player have 12% chance of getting ticket on their first attempt... based on rule... if the ticket is on the edge or under the box , the chance of getting it will be decreased
    /// </summary>
    public void UnluckyEnforcer()
    {
        // Loosening applies only to games where the luck box is off.
        if (!luckBox.enabled)
        {
            StartCoroutine(RandomLoosenClaw());
        }
    }

    /// <summary>
    /// To make player have 12% chance of getting ticket on their first attempt... based on rule... if the ticket is on the edge or under the box , the chance of getting it will be decreased
    /// </summary>
    private IEnumerator RandomLoosenClaw()
    {
        // Only colliders within 0.1 units of the luck box centre count. The loop stops at the
        // first Ticket found.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(luckBox.transform.position, 0.1f);
        foreach (Collider2D col in colliders)
        {
            if (col.tag == "Ticket")
            {
                if (!RandomHelper.RandomSuccessCheck(CLAW_GRIP_RANDOM_KEY, CLAW_GRIP_CHANCE))
                {
                    // After a random delay of 0 to 1.3 s, one of the two unlucky boxes is turned
                    // off with even odds. ResetClaw turns both back on.
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1.3f));

                    if (UnityEngine.Random.value > 0.5f) superUnluckyBox.enabled = false;
                    else superUnluckyBoxL.enabled = false;
                }

                break;
            }
        }
    }
    #endregion
    #endregion
}
