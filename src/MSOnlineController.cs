/*
 * Moves the locally owned plane by mouse or touch drag. GetRelativeTouchPosition turns the pointer
 * into a world target measured from where the plane stood when the press began, scaled by
 * sensitivity. Update either eases the Rigidbody2D toward that target or, during a hit, places it
 * there plus the growing hit force, then clamps it to the screen bounds. AddHitForce, called
 * directly or through RPCAddHitForce, puts the owner in a hit state that OneSecHit clears shortly
 * after. SetTrack sorts each frame's movement into a diagonal MoveTrack. Copies not owned by this
 * peer skip Update.
 */
using System.Collections;
using UnityEngine;

public class MSOnlineController : MonoBehaviour
{
    private const float JOYSTICK_SPEED = 2.0f;

	/// <summary>
	/// Pointer and plane positions captured when a press starts; Vector2.zero means no drag is
	/// anchored.
	/// </summary>
	private Vector2 touchStartPos;
	private Vector2 touchPlayerStart;

	public Vector2 startPos = Vector2.zero;

	// Hit
	public bool isHittedShip;          // 互擊後人物失控
	public bool legacyControl;

	private Transform _myTF;
	private Collider2D _myCollider;
	private Rigidbody2D _myRB;

	private Vector2 calHitForce = Vector2.zero;             //計算受力
	public Vector2 hitForce;			//受力力道
	public float smooth = 30.0f;             //平滑跟隨參數
	public float speed = 30.0f;

	public ParticleObject hitEffect;

	/// true: 控制此物件, false: 只負責物件座標顯示
	public bool isRunning = false;

	//得知飛行軌跡的方式
    public event System.EventHandler ChangeMoveTrackDispatcher;
    [SerializeField]
    private MovementSensor.MoveTrack _myMoveTrack = MovementSensor.MoveTrack.Other;
    public MovementSensor.MoveTrack myMoveTrack
    {
        get
        {
            return _myMoveTrack;
        }
        private set
        {
            _myMoveTrack = value;
            // Fires on every assignment, even when the track value is unchanged.
            if (ChangeMoveTrackDispatcher != null)
            {                
                ChangeMoveTrackDispatcher(this, new System.EventArgs());
            }
        }
    }

    /// <summary>
    /// Previous frame's target, compared with the new one in SetTrack.
    /// </summary>
    public Vector2 lastTouchPos = Vector2.zero;

	private void Awake()
	{
		_myTF = transform;
		_myRB = GetComponent<Rigidbody2D>();
		_myCollider = GetComponent<Collider2D>();

		var myNetworkView = GetComponent<NetworkView>();
		// Only the NetworkView's owner drives movement.
		isRunning = myNetworkView.isMine;
	}

	void Update()
	{
		if (!isRunning)
            return;

		Vector2 playerNextPos = Vector2.zero;

        Vector2 screenTouchPos = GetRelativeTouchPosition();

		//碰撞結束時，平滑慣性消失
		if (!isHittedShip)
		{
			SetTrack(lastTouchPos, screenTouchPos);
			lastTouchPos = screenTouchPos;

			//未被碰撞，正常移動
			if (screenTouchPos != Vector2.zero)
            {
                // Lerp clamps its factor to 1; with smooth 30 at 60 fps the factor is 0.5, closing
                // half the gap each frame.
                _myRB.position = Vector3.Lerp(transform.position, screenTouchPos, Time.deltaTime * smooth);
				_myRB.WakeUp();
			}
		}
		else
		{
			//受力移動
			if (screenTouchPos != Vector2.zero)
			{
				_myRB.position = screenTouchPos;
				// calHitForce grows by hitForce each frame, so the offset from the target goes 1,
				// 2, 3 times hitForce, e.g. (0.1,0), (0.2,0), (0.3,0).
				calHitForce = calHitForce + hitForce;                           //計算衰減後的作用力
				_myRB.position = _myRB.position + calHitForce;
				_myRB.WakeUp();
			}
			else
			{
				// Without a drag the plane drifts by hitForce per frame.
				_myRB.position = _myRB.position + hitForce;
				_myRB.WakeUp();
			}

		}

		// playerNextPos stays zero, so velocity is zeroed every frame and motion comes only from
		// position writes.
		_myRB.velocity = playerNextPos * JOYSTICK_SPEED;

		//限制邊界
		_myRB.position = new Vector2(Mathf.Clamp(_myRB.position.x,
			ScreenHelper.minX, ScreenHelper.maxX),
			Mathf.Clamp(_myRB.position.y, ScreenHelper.minY, ScreenHelper.maxY));

	}

    /// <summary>
    /// Returns zero while the button is up and on the first pressed frame, which only stores the
    /// anchors. Later frames return the anchor plus the pointer's displacement times 1 +
    /// 2·sensitivity; sensitivity 0.5 turns a 1-unit drag into 2.
    /// </summary>
    Vector2 GetRelativeTouchPosition()
    {
        Vector2 touchPos = Vector2.zero;
        bool isMouseDown = false;
        if (Input.GetMouseButton(0))
        {
            Vector3 ms = Input.mousePosition;
            touchPos = new Vector2(ms.x, ms.y);
            isMouseDown = true;
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            isMouseDown = false;
        }
        if (isMouseDown)
        {
            // project touch position on to screen
            Vector3 wp = Camera.main.ScreenToWorldPoint(touchPos);
            Vector2 touchPosition = new Vector2(wp.x, wp.y);
            if (touchStartPos == Vector2.zero)
            {
                touchStartPos = touchPosition;
                touchPlayerStart = _myRB.position;
            }
            else
            {
                Vector2 relativeTouchPosition = touchPosition - touchStartPos;
                float sensitivityFactor = 1f + GameManager.sensitivity * 2f;
                relativeTouchPosition.Scale(new Vector2(sensitivityFactor, sensitivityFactor));
                return touchPlayerStart + relativeTouchPosition;
            }
        }
        else
        {
            touchStartPos = Vector2.zero;
            touchPlayerStart = Vector2.zero;
        }
        return Vector2.zero;
    }

	/// <summary>
	/// Clearing only touchStartPos makes the next pressed frame re-anchor at the plane's current
	/// position, so after a hit dragging resumes from where the plane was pushed.
	/// </summary>
	private void ResetTouchStart()
	{
		touchStartPos = Vector2.zero;
	}

    //有兩個AddHitForce，RPCAddHitForce和AddHitForce，要檢查呼叫該方法的Object有哪些是透過RPC傳遞，哪些不是。
    //以EnemyCharacter為例，若沒有使用RPC，則不會傳遞到其他人的ENEMY Object，但若是有，則會傳遞。
    [RPC]
    private void RPCAddHitForce(Vector3 force)
    {
        AddHitForce(force);
    }

    /// <summary>
    /// 施加外力. Every Online Client.
    /// hitForce是力，接收後每個元件自己建立一個衰減並加到calHitForce
    /// </summary>
    /// <param name="force"></param>
    public void AddHitForce(Vector3 force)
    {
        Vector2 dir = new Vector2(force.x, force.y);
        hitForce = force;
        // Every copy stores the force, but only the owner enters the hit state and plays the
        // effect; a zero force is stored and nothing else.
        if ((GetComponent<NetworkView>().isMine) && (hitForce != Vector2.zero))
        {
            isHittedShip = true;
            calHitForce = Vector2.zero;
            // A second hit during an active one starts another coroutine, and the first to finish
            // ends the hit state.
            StartCoroutine(OneSecHit());

            if (hitEffect != null)
            {
                hitEffect.PlayEffect();
            }
            else 
            {
                Debug.LogError("MSOnlinePlane:AddHitForce()->hitEffect is NULL. Check reference in scene.");
            }
        }
    }

	IEnumerator OneSecHit()
	{
        // The hit state lasts 0.06 s before forces and the drag anchor clear.
        yield return new WaitForSeconds(0.06f);
        calHitForce = Vector2.zero;
		hitForce = Vector2.zero;
        ResetTouchStart();
        isHittedShip = false;
	}

	//Tracks

    public void SetTrack(Vector2 prePos, Vector2 curPos)
    {
        // A zero on either side marks a drag starting or ending, reported as Other.
        if (prePos == Vector2.zero || curPos == Vector2.zero)
        {
            myMoveTrack = MovementSensor.MoveTrack.Other;
            return;
        }

        // Purely horizontal or vertical moves leave the track and fire no event; (1,1) to (2,3)
        // gives RightUp.
        if (curPos.x > prePos.x)
        {
            if (curPos.y > prePos.y)
            {
                myMoveTrack = MovementSensor.MoveTrack.RightUp;
            }
            else if (curPos.y < prePos.y)
            {
                myMoveTrack = MovementSensor.MoveTrack.RightDown;
            }
            else
            {
                //might be specal move...
            }
        }
        else if(curPos.x < prePos.x)
        {
            if (curPos.y > prePos.y)
            {
                myMoveTrack = MovementSensor.MoveTrack.LeftUp;
            }
            else if (curPos.y < prePos.y)
            {
                myMoveTrack = MovementSensor.MoveTrack.LeftDown;
            }
        }
    }
}
