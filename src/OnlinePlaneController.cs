/*
 * Runs one networked plane in a Unity UNET match: the local player's plane follows mouse or touch
 * drags, collisions between two live planes turn into push-back forces, other collisions kill the
 * plane, and a dead plane that touches a plane of the same color comes back. Changes go from the
 * owning client through Command methods to the server, which assigns SyncVars or sends ClientRpc
 * calls that run the same local routines on every copy. A static list of all live instances,
 * filled in Start and emptied in OnDestroy, lets static helpers and the server find planes by
 * their number. Round flow goes through LangameManger, UIEndingPanel and TVOSClientController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityStandardAssets.Network;

public partial class OnlinePlaneController : NetworkBehaviour
{
    #region Class Variables
    private const float JOYSTICK_SPEED = 2f;
    /// <summary>
    /// Holds every instance between its Start and its OnDestroy, so it includes planes owned by
    /// other players.
    /// </summary>
    public static List<OnlinePlaneController> allPlanes = new List<OnlinePlaneController>();
    public PlaneStats myStats = PlaneStats.Gaming ;
    /// <summary>
    /// Push offset built up over the frames of one hit while the player is still dragging;
    /// OnHitForce and OneSecHit reset it to zero.
    /// </summary>
    private Vector2 calHitForce = Vector2.zero;

    /// <summary>
    /// Returns the first listed plane whose isServer is true, or null when the list has none.
    /// </summary>
    public static OnlinePlaneController serverPlane
    {
        get
        {
            foreach(OnlinePlaneController plane in allPlanes)
            {
                if(plane.isServer){
                    return plane;
                }
            }

            return null;
        }
    }

    public FlyerItem curFlyerItem
    {
        get
        {
            // Looks up the flyer that matches the synced planeSpriteID, so every copy shows the
            // same flyer.
            return ((FlyerDatabase)DatabaseManager.GetDatabase<FlyerItem>()).GetItemById(planeSpriteID);
        }
    }

    public int team = 0;
    public Vector2 startPos;
    public string myIP;

    /// <summary>
    /// Vector2.zero here means no drag is in progress, so a drag that really starts at the world
    /// origin is taken as a new drag on the next frame.
    /// </summary>
    private Vector2 touchStartPos;
    private Vector2 touchPlayerStart;
    public bool isHittedShip = false;
    private bool _justDied = false;

    public float smooth = 30;

    private GameObject _shipSprite;
    public ParticleObject explosionEffect;
    public SpriteRenderer shipSprite;
    public SpriteRenderer circleSprite;
    public ParticleSystem ps;

    private Vector3 syncStartPosition = Vector3.zero;
    private Vector3 syncEndPosition = Vector3.zero;

    public bool legacyControl = false;

    [SyncVar]
    public Color color;

    [SyncVar]
    public int planeSpriteID = 0;

    [SyncVar]
    public string playerName;

    [SyncVar]
    public byte number = 0;

    [SyncVar]
    public int totalWinCount = 0;

    [SyncVar(hook = "UpdateReadyInfo")]
    public bool isReadyToPlay = false;

    /// <summary>
    /// When the server changes this value, the hook runs on each client; in UNET a hook has to
    /// assign the field itself.
    /// </summary>
    [SyncVar(hook = "OnHitForce")]
    public Vector2 hitForce;

    [SyncVar]
    public int score;

    // 동기화 시간
    private float lastSynchronizationTime = 0f;
    private float syncDelay = 0f;
    private float syncTime = 0f;

    //performance optimize
    private Transform _myTF;
    private Collider2D _myCollider;
    private Rigidbody2D _myRB;
    #endregion


    // Use this for initialization
    void Awake ()
    {
        name = "OnlinePlaneController" + Random.Range(0,999);
        _myTF = transform;
        _shipSprite = _myTF.FindChild("ShipSprite").gameObject;

        shipSprite = _shipSprite.GetComponent<SpriteRenderer>();

        lastSynchronizationTime = Time.time;

        _myRB = GetComponent<Rigidbody2D>();
        _myCollider = GetComponent<Collider2D>();
    }

    void Start()
    {
        Debug.Log("Adding Online Plane");
        allPlanes.Add(this);
        
    }

    void OnDestroy()
    {
        allPlanes.Remove(this);
    }

    public override void OnStartClient()
    {	
        base.OnStartClient();

        if(LobbyManager.isTVOSConnection){
            if(isServer){
                TVOSClientController.Toggle(false);
            }else{
                TVOSClientController.SetOPC(this);
            }
        }

        shipSprite.sprite = curFlyerItem.sprite;
        Color col = color;
        // The particle trail uses the player color at 30% alpha.
        col.a = .3f;
        ps.startColor = col;

		// The plane starts with no round wins and is placed at the start slot for its number.
		totalWinCount = 0;
		ResetLanGamePos();
    }

    void Update()
    {
        if(!isLocalPlayer)
        {
            return;
        }

        // Only the owning client moves its plane, and only while it is alive and not in the online
        // room.
        if(myStats != PlaneStats.Died && myStats != PlaneStats.InOnlineRoom){
            DoMove();
        }
    }

    void DoMove()
    {
        Vector2 relativeChange = Vector2.zero;

        //TouchInput 계산의 경우에는 아래와 같이 사용한다.
        Vector2 movePos = GetRelativeTouchPosition();
        if (!isHittedShip){
            if(movePos != Vector2.zero){
				if(legacyControl){
					// In legacy mode the plane jumps straight to the finger; otherwise it moves
					// toward it by deltaTime*smooth each frame, about half the gap at 60 fps with
					// smooth 30.
					_myRB.position = movePos;
				}else{
					_myRB.position = Vector2.Lerp(_myRB.position, movePos, Time.deltaTime * smooth);
				}

                _myRB.WakeUp();
            }
        }
        else
        {
            if(movePos != Vector2.zero){
                // While hit, the plane snaps to the drag target and then adds a push that grows
                // every frame: with hitForce (0.6,0), after three frames the offset is (1.8,0).
                _myRB.position = movePos;

                calHitForce += hitForce;

                _myRB.position = _myRB.position + calHitForce;
                _myRB.WakeUp();
            }else{
                // With no drag, the raw hitForce is added each frame for as long as OneSecHit has
                // not cleared it.
                _myRB.position = _myRB.position + hitForce;
                _myRB.WakeUp();
            }
        }

        // relativeChange is never changed after it is set, so this line always sets the velocity
        // to zero.
        _myRB.velocity = relativeChange * JOYSTICK_SPEED;

        // Over a tvOS connection the position is not clamped to the ScreenHelper bounds.
        if(LobbyManager.isTVOSConnection){
            return;
        }
        _myRB.position = new Vector2(
            Mathf.Clamp(_myRB.position.x, ScreenHelper.minX, ScreenHelper.maxX),
            Mathf.Clamp(_myRB.position.y, ScreenHelper.minY, ScreenHelper.maxY)
        );
    }

	public void ResetLanGamePos(){
		// Numbers 0 to 3 get slots 1.5 units apart at x = -1.5; any other number keeps its
		// position, but its velocity is still set to zero.
		switch(this.number){
			case 0 : 
				_myTF.position = new Vector3(-1.5f, 2.5f, 0); break;
			case 1 : 
				_myTF.position = new Vector3(-1.5f, 1, 0); break;
			case 2 : 
				_myTF.position = new Vector3(-1.5f, -0.5f, 0); break;
			case 3 :
				_myTF.position = new Vector3(-1.5f, -2.0f, 0); break;
		}
        _myRB.velocity = Vector3.zero;
	}

    public void HidePlane()
    {
        _shipSprite.SetActive(false);
        circleSprite.gameObject.SetActive(false);
		ResetLanGamePos();
    }

    public void ShowPlane()
    {
        if(isServer == false)
        {
            // This runs on every copy that is not the server, whether or not it belongs to the
            // local player.
            TVOSClientController.Toggle(true);
        }

        _shipSprite.SetActive(true);
        circleSprite.gameObject.SetActive(true);
        // The collider is a trigger, so hits arrive through OnTriggerEnter2D and cause no physical
        // response.
        _myCollider.isTrigger = true;
    }

    void OnTriggerEnter2D(Collider2D coll)
	{
        // Over a tvOS connection only the server checks collisions; otherwise only the owning
        // client checks them, so each hit is handled once.
        if(LobbyManager.isTVOSConnection && !isServer)
        {
            return;
        }
        if(!LobbyManager.isTVOSConnection)
        {
            if(!isLocalPlayer)
            {
                return;
            }
        }

        Transform hittedTransform = coll.transform;

        if(myStats == PlaneStats.Gaming)
        {
            OnlinePlaneController coll_plane = hittedTransform.GetComponent<OnlinePlaneController>();
            if (coll_plane == null && hittedTransform.tag != "Wall")
            {
                // Plane 혹은 Wall이 아니면 비행기가 추락한다. (다른 비행체와의 충돌)
                CallCmdDoDying();
            } 
            else if (coll_plane != null && coll_plane.myStats == PlaneStats.Gaming)
            {

                // The push points from the other plane toward this one, scaled by 0.6: with this
                // plane at (0,0) and the other at (1,0), this plane gets (-0.6,0) and the other
                // gets (0.6,0).
                Vector2 calForce = new Vector2(_myTF.position.x - hittedTransform.position.x, _myTF.position.y - hittedTransform.position.y);
				calForce *= 0.6f;

                CallCmdHitForceChange(calForce);

                Vector2 otherForce = (-1) * calForce;
                // The other plane is found by its synced number on the server, not by object
                // reference.
                CallCmdAddHitForce (coll_plane.number, otherForce);

            }
        }
        else if(myStats == PlaneStats.Died)
        {
            OnlinePlaneController coll_plane = hittedTransform.GetComponent<OnlinePlaneController>();
            // A dead plane revives only when it touches a plane whose synced color is the same as
            // its own.
            if(coll_plane != null && coll_plane.color == this.color)
            {
                CallCmdDoRevive();
            }            
        }
    }
        
    void DoDying()
    {
        myStats = PlaneStats.Died;
        _myRB.velocity = Vector2.zero;

        explosionEffect.PlayEffect();
        SetDieColor();

        AudioManager.PlayDieSound();

        if(isServer)
        {
				// Each death on the server overwrites lastWinner, so it holds the plane that died
				// last before CheckAndEndGame runs.
				UnityStandardAssets.Network.LangameManger.lastWinner = this;

            UnityStandardAssets.Network.LangameManger.instance.CheckAndEndGame();
        }

        if(isLocalPlayer && !isServer)
        {
            TVOSClientController.ToggleJoyStick(false);
        }
    }

    public void DoRevive()
    {
        myStats = PlaneStats.Gaming;
        _myRB.velocity = Vector2.zero;

        if (isLocalPlayer && !isServer)
        {
            TVOSClientController.ToggleJoyStick(true);
        }

        SetGameColor();
    }

    public void ResetOnlinePlane()
    {
        myStats = PlaneStats.Gaming;
        _myCollider.enabled = true;

        SetGameColor();
    }

    void SetGameColor()
    {
        Color shipColor = shipSprite.color;
        shipColor.a = 1.0f;
        shipSprite.color = shipColor;
    }


    void SetDieColor()
    {
        Color shipColor = shipSprite.color;
        shipColor.a = 0.5f;
        shipSprite.color = shipColor;
    }


    Vector2 GetRelativeTouchPosition()
    {
        Vector2 pos = Vector2.zero;
        bool isTouch = false;

            if(Input.GetMouseButton(0)){
                Vector3 mousePosition = Input.mousePosition;
                pos = new Vector2(mousePosition.x, mousePosition.y);
                isTouch = true;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                isTouch = false;
            }

        if (isTouch)
        {
            // Screen pixels become world units, so the drag offset has the same units as the
            // Rigidbody position.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(pos);
            Vector2 worldPos = new Vector2(mousePosition.x, mousePosition.y);

            //If Control Start, set startPos
            if(touchStartPos == Vector2.zero){ 
                // On the first frame of a drag this method still returns zero, so DoMove leaves
                // the plane where it is for that frame.
                touchStartPos = worldPos;
                touchPlayerStart = _myRB.position;
            }
            else
            {
                Vector2 fluctuateVec = (worldPos - touchStartPos);
                //Adjust sensitivity

                float adaptiveControl = 1.0f+(GameManager.sensitivity * 2.0f);
                // The drag is scaled by 1 + 2*sensitivity: at sensitivity 0.5, a finger move of
                // (1,0) moves the plane (2,0) from where it was when the drag started.
                fluctuateVec.Scale(new Vector2(adaptiveControl,adaptiveControl));
                return touchPlayerStart + fluctuateVec;
            }
        }
        else 
        {
            touchStartPos = Vector2.zero;
            touchPlayerStart = Vector2.zero;
        }
        return Vector2.zero;
    }


    void ResetTouchStart()
    {
        // Clearing only the start point makes the next touch frame start a fresh drag from the
        // plane's current position.
        touchStartPos = Vector2.zero;
    }


    public void OnHitForce(Vector2 force)
    {
        hitForce = force;

        if(isLocalPlayer)
        {
            // Only the owning plane reacts to a push, and a zero value (sent when the push is
            // cleared) starts nothing.
            if(this.hitForce != Vector2.zero)
            {
                isHittedShip = true;
                calHitForce = Vector2.zero;

                StartCoroutine(OneSecHit());
            }
        }

    }

    private IEnumerator OneSecHit()
    {
        // The push lasts 0.06 seconds before hitForce and the built-up offset are cleared.
        yield return new WaitForSeconds(0.060f);
        calHitForce = Vector2.zero;
        hitForce = Vector2.zero;

        ResetTouchStart();

        isHittedShip = false;
    }


    public void UpdateReadyInfo(bool isReady)
    {
        isReadyToPlay = isReady;

        // Every ready change, local or synced, refreshes the ready display for all players.
        UIEndingPanel.instance.UpdateAllReadyInfo();
    }

    public void SetReadyToPlay()
    {


        if(isLocalPlayer)
        {
            isReadyToPlay = true;

            // The host checks for a restart itself; a remote client has to set the flag on the
            // server through a Command.
            if(isServer)
            {
                LangameManger.instance.CheckRestartGame();
            }
            else
            {
                CallCmdSetReadyToPlay();
            }
        }
    }


   public static void ResetReady()
    {
        foreach(var plane in allPlanes)
        {
            // These loops change SyncVars, which reach clients only when they run on the server.
            plane.isReadyToPlay = false;
        }
    }

    public static void ResetWinRounds()
    {
        foreach(var plane in allPlanes)
        {
            plane.totalWinCount = 0;
        }
    }

    //// Command for Online Mode ////
    [Command]
    void CmdDoDying() 
    {
        CallRpcDoDying ();
    }

    [Command]
    void CmdDoRevive()
    {
        CallRpcDoRevive();
    }


    [Command]
    void CmdSetReadyToPlay()
    {
        isReadyToPlay = true;

        if(isServer)
        {
            LangameManger.instance.CheckRestartGame();
        }
    }

    [Command]
    void CmdSetPlaneSpriteID()
    {
        planeSpriteID = FlyerManager.currentFlyerItem.id;
    }

    [Command]
    void CmdHitForceChange(Vector2 force)
    {
        hitForce = force;
    }

    [Command]
    void CmdAddHitForce(byte shipNum, Vector2 force)
    {
        // Every plane with the matching number gets the force; if no plane matches, nothing
        // changes.
        foreach (var plane in allPlanes)
        {
            if(plane.number == shipNum)
            {
                plane.hitForce = force;
            }
        }
    }

    // Rpc Commands
    [ClientRpc]
    void RpcDoDying()
    {
        DoDying();
    }

    [ClientRpc]
    void RpcDoRevive()
    {
        DoRevive();
    }

    [ClientRpc]
    public void RpcResetOnlinePlane()
    {
        ResetOnlinePlane();
    }

    [ClientRpc]
    public void RpcHidePlane()
    {
        HidePlane();
    }

    [ClientRpc]
    public void RpcShowPlane()
    {
        ShowPlane();
    }

	[ClientRpc]
	public void RpcResetLanGamePos(){
		ResetLanGamePos();
	}

    public void TestCmd()
    {
    }

    public static void PrintAllPlanes()
    {
        Debug.Log(string.Format("Total {0} planes", allPlanes.Count));
        foreach(var plane in allPlanes)
        {
            Debug.Log(plane);
        }
    }

    [ContextMenu("PrintParameters")]
    public static void PrintParameters()
    {
        foreach(OnlinePlaneController plane in allPlanes)
        {
            Debug.Log(plane);
        }
    }

    public override string ToString()
    {
        // PrintAllPlanes and PrintParameters log planes through this text.
        return string.Format("[OnlinePlaneController: curFlyerItem={0}, myStats={1}, team={2}, isServer={3}]", curFlyerItem, myStats, team, isServer);
    }

    /// <summary>
    /// Update skips movement for Died and InOnlineRoom; collisions are handled only in Gaming and
    /// Died.
    /// </summary>
    public enum PlaneStats
    {
        Gaming = 0,
        Died = 1,
        InOnlineRoom = 2
    }
}
