/*
 * Shows a coin-reward popup that follows the score label. SetAmount plays the reward sound, writes
 * the amount, hides the coin icon that doesn't match night mode and hides CoinInfo. The enable
 * coroutine shows CoinInfo again only after one end-of-frame wait, so a SetAmount call made in the
 * same frame as enabling lands first. It then plays GainCoinPopUp and destroys the object once
 * that clip has run.
 */
using UnityEngine;
using System.Collections;

public class CoinPopUp : MonoBehaviour
{
    [SerializeField]
    UILabel _coinAmountLabel;

    [SerializeField]
    GameObject _coinGO;

    [SerializeField]
    GameObject _nightCoinGO;

    [SerializeField]
    Animation _myAnim;

    Transform _myTF;

    void Awake()
    {
        _myTF = transform;
    }

    void OnEnable()
    {
        StartCoroutine(EndOfAnimCoroutine());
    }

    IEnumerator EndOfAnimCoroutine()
    {
        yield return new WaitForEndOfFrame();
        transform.FindChild("CoinInfo").gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        _myAnim.Play("GainCoinPopUp");
        AnimationState animState = _myAnim["GainCoinPopUp"];
        // The extra 0.01 s keeps Destroy from landing before the clip's full length has passed.
        yield return new WaitForSeconds(animState.length + 0.01f);
        Destroy(gameObject);
    }

    public void SetAmount(int amount)
    {
        AudioManager.PlayRewardCoinCollect(amount);
        transform.FindChild("CoinInfo").gameObject.SetActive(false);
        _coinAmountLabel.text = "x" + amount;

        // Only one icon stays active: the day coin is hidden at night, and the night coin
        // otherwise.
        if (NightMode.isNight)
        {
            _coinGO.SetActive(false);
        }
        else
        {
            _nightCoinGO.SetActive(false);
        }

        transform.position = UIGamePlay.scoreLabelPosition;
    }

    void Update()
    {
        // The score label position is read again every frame, so the popup keeps following it
        // after SetAmount's first placement.
        Vector3 targetPos = UIGamePlay.scoreLabelPosition;
        // Offsets the popup 0.25 right and 0.1 down from the label and flattens z to 0; the -=
        // changes only the local copy.
        targetPos = new Vector3(targetPos.x + 0.25f, targetPos.y -= 0.1f, 0);
        _myTF.position = targetPos;
    }
}
