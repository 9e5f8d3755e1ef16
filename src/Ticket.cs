/*
 * A collectible ticket that plays its disappear animation and destroys itself five seconds after
 * being enabled, unless it is collected first. Collecting cancels that timer, disables the
 * collider and destroys the ticket once the collect animation finishes.
 */
using UnityEngine;
using System.Collections;

public class Ticket : MonoBehaviour
{
    private const string COLLECT_ANIM = "TicketCollect";
    private const string DISAPPEAR_ANIM = "TicketDisappear";
    private const float SELFDESTRUCT_TIME = 5f;
    private Animation _myAnim;
    private Collider2D _myCol;
	public int id;

    void Awake()
    {
        _myAnim = GetComponent<Animation>();
        _myCol = GetComponent<Collider2D>();
    }

    void OnEnable()
    {
        StartCoroutine(SelfdestructCoroutine());
    }

    private static readonly Vector3 AUTOCOLLECT_OFFSET = new Vector3(0, 0.2f, 0);
    public void AutoCollect()
    {
        _myAnim = GetComponent<Animation>();
        _myCol = GetComponent<Collider2D>();

        Transform ticketTrans = transform; // ticket prefab

        // Converts the score label's position through the UI camera to screen space, then back
        // through the main camera to world space. It then offsets the result 1.1 right and 0.5
        // down on the z = 0 plane before handing the ticket to TokenManager.
        Vector3 uiScreenPos = UICamera.mainCamera.WorldToScreenPoint(UIGamePlay.scoreLabelPosition);
        Vector3 newPos = Camera.main.ScreenToWorldPoint(uiScreenPos);
        newPos.x += 0.3f + 0.8f; // bullet spawn position
        newPos.y -= 0.5f; // bullet spawn position
        newPos.z = 0;
        ticketTrans.position = newPos; // ticket spawn position

        TokenManager.CollectTicket(ticketTrans);
    }

    public void Collect()
    {
        // Stops the self-destruct timer so that only one despawn path runs.
        StopAllCoroutines();

        _myCol.enabled = false;

        _myAnim.Play(COLLECT_ANIM);
        StartCoroutine(DespawnCoroutine(_myAnim[COLLECT_ANIM].length));
    }

    private IEnumerator SelfdestructCoroutine()
    {
        yield return new WaitForSeconds(SELFDESTRUCT_TIME);
        _myCol.enabled = false;

        _myAnim.Play(DISAPPEAR_ANIM);
        StartCoroutine(DespawnCoroutine(_myAnim[DISAPPEAR_ANIM].length));
    }

    private IEnumerator DespawnCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        Destroy(gameObject);
    }
}
