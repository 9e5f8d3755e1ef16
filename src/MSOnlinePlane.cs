/*
 * Represents one player's plane in a networked match that uses Unity's legacy NetworkView RPCs. It
 * tracks the plane's life state and weapon visibility and raises an event whenever either is set.
 * Each plane adds itself to the static allPlanes list in Start, and the static queries and the
 * server renumbering walk that list. Collisions are resolved only on the owning peer, which pushes
 * planes apart, decides deaths and credits kills, then sends the result out by RPC. Most RPC
 * handlers apply the change locally and then forward it, from the owner when isMine or from the
 * host when Network.isServer, so receivers do not forward again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MSOnlinePlane : MonoBehaviour {
    /// <summary>
    /// Coins given for a kill: the killer's popup shows this many, and the victim's owner asks
    /// every peer to spawn this many homing coins.
    /// </summary>
    private const int KILL_PLAYER_COIN_REWARD_AMOUNT = 3;

    public event EventHandler onDyingEvent;

    /// <summary>
    /// Format strings that wrap a name in colour markup closed by [-]; the name fills the {0} slot
    /// before the text reaches the UI labels.
    /// </summary>
    private static readonly string HEX_BLUE = "[167ac6]{0}[-]";
    private static readonly string HEX_RED = "[d02525]{0}[-]";
    private static readonly string HEX_WHITE = "[ffffff]{0}[-]";
    /// <summary>
    /// Shared by every plane on this peer. A destroyed plane stays in the list as an entry that
    /// compares equal to null until CleanAllPlaneList removes it, which is why the loops test item
    /// != null.
    /// </summary>
    public static List<MSOnlinePlane> allPlanes = new List<MSOnlinePlane>();
    /// <summary>
    /// Set true by every plane's Start; while it is false, hiding and dying leave the weapon states
    /// untouched.
    /// </summary>
    public static bool useWeapon = false;

    public enum PlaneStats {
        Gaming,
        Died,
        Hide,
        InOnlineRoom
    }

    public enum WeaponState {
        Show,
        Hide
    }

    /// <summary>
    /// The setter raises ChangeStateDispatcher on every assignment, even when the value is
    /// unchanged, so listeners must tolerate repeats.
    /// </summary>
    public PlaneStats myStats {
        get { return _myStats; }
        private set {
            _myStats = value;
            if ( ChangeStateDispatcher != null) {
                ChangeStateDispatcher(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as myStats and raises ChangeWeaponStateDispatcher on each set;
    /// ToggleWeapon is the only writer.
    /// </summary>
    public WeaponState myWeaponState {
        get { return _myWeaponState; }
        private set {
            _myWeaponState = value;
            if ( ChangeWeaponStateDispatcher != null) {
                ChangeWeaponStateDispatcher(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Kept separate from the weapon: DoDying shows this soul weapon on a dead plane while other
    /// planes are still playing.
    /// </summary>
    public WeaponState mySoulWeaponState {
        get { return _mySoulWeaponState; }
        private set {
            _mySoulWeaponState = value;
            if ( ChangeSoulWeaponStateDispatcher != null ) {
                ChangeSoulWeaponStateDispatcher(this, new EventArgs());
            }
        }
    }

    [SerializeField]
    private PlaneStats _myStats;

    [SerializeField]
    private WeaponState _myWeaponState = WeaponState.Hide;

    [SerializeField]
    private WeaponState _mySoulWeaponState = WeaponState.Hide;

    public int team;

    public string myIP;

    private bool _justDied;

    public bool legacyControl;

    public float smooth = 30f;
	private Vector3 syncStartPosition = Vector3.zero;
	private Vector3 syncEndPosition = Vector3.zero;

    public Color color;

    public int flyerId;

    public string playerName;

    public int weaponID;

    public int totalKilled;

    public bool canActivateCombo;

    public int number;

    public int totalWinCount;

    public bool isReadyToPlay;

    public float score;

    public int totalCoinEarned;

    public int killcount;

    public MSOnlineController msController;
    public MSOnlineEmotion msEmotion;

    public bool isMine;

    public event EventHandler InitDispatcher;
    public event EventHandler ChangeStateDispatcher;
    public event EventHandler ChangeWeaponStateDispatcher;
    public event EventHandler ChangeSoulWeaponStateDispatcher;

    #region Properties

    public bool isWeaponEquipped {
        get { return myWeaponState == WeaponState.Show ? true : false; }
    }

    /// <summary>
    /// True for an empty list or one holding only nulls, since only a Gaming plane makes it return
    /// false.
    /// </summary>
    public static bool isAllPlanesDied {
        get {
            foreach ( var item  in allPlanes) {
                if ( item != null && item.myStats == PlaneStats.Gaming ) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Ignores this plane. With this plane and B Gaming and C Died, B makes it false; once B dies
    /// it is true, whatever this plane's own state is.
    /// </summary>
    public bool isAllOtherPlanesDied {
        get {
            foreach ( var item  in allPlanes) {
                if ( item != null && item.myStats == PlaneStats.Gaming ) {
                    if ( item == this ) continue;
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Counts only Gaming planes; Died, Hide and InOnlineRoom planes are not counted as alive here.
    /// </summary>
    public static int PlaneAliveNum {
        get {
            int cnt = 0;
            foreach ( var item  in allPlanes) {
                if ( item != null && item.myStats == PlaneStats.Gaming ) {
                    cnt++;
                }
            }
            return cnt;
        }
    }

    /// <summary>
    /// An id missing from FlyerDatabase falls back to item 3 instead of returning null from the
    /// first lookup.
    /// </summary>
    public FlyerItem flyerItem {
        get {
            var item = FlyerDatabase.GetItem(flyerId);
            return (item == null)
                ? FlyerDatabase.GetItem( 3 )
                : item;
        }
    }

    public Sprite flyerItemSprite {
        get { return flyerItem.sprite; }
    }

    #endregion

    private void Awake() {
        // Cached once in Awake from the NetworkView owner; the owner-only logic below reads this
        // field.
        isMine = GetComponent<NetworkView>().isMine;
    }

	// Use this for initialization
	void Start () {
        useWeapon = true;
        allPlanes.Add( this );
	}

    /// <summary>
    /// Skipped on a dedicated server host. Resets the round counters, places the plane at its slot
    /// and hides both weapons, and each hide raises its state event.
    /// </summary>
    public void UpdateOnStartClient() {
        if ( ( Network.isServer ) && ( DedicateServer.instance != null ) ) return;
        InitDispatcher(this, new EventArgs());
        totalWinCount = 0;
        killcount = 0;
        ResetLanGamePos();
        ToggleSoulWeapon(false);
        ToggleWeapon(false);
    }

	// Update is called once per frame
	void Update () {
        // A plane with no active client or server connection removes itself.
        if ( !Network.isClient && !Network.isServer ) {
            Destroy( gameObject );
        }

        if ( ( Network.isServer ) && ( DedicateServer.instance != null ) ) return;

        // Only the host in the LAN game state feeds the running time to the ticket check and the
        // score label. After the game stops it shows the final time, and outside that state it
        // shows -1.
        if ( StateManager.Compare(State.LanGame) ) {
            if ( Network.isServer ) {
                if (GameManager.isGameStarted) {
                    TokenManager.CheckGenerateTicket( GameManager.gameTime, true );
                    UIGamePlay.SetScore( GameManager.gameTime );
                } else {
                    UIGamePlay.SetScore( GameManager.finalGameTime );
                }
            }
        } else {
            UIGamePlay.SetScore( -1 );
        }
	}

    /// <summary>
    /// Hides the emotion and weapons but leaves myStats and the collider unchanged.
    /// </summary>
    public void HidePlane() {
        StartCoroutine(msEmotion.HideEmotionCoroutine(0));
        
        if (useWeapon) {
            ToggleWeapon(false);
            ToggleSoulWeapon(false);
        }
    }

    /// <summary>
    /// HideAllPlane hides the plane locally and then asks other peers to hide it;
    /// ServerHideAllPlane only sends the RPC.
    /// </summary>
    public void HideAllPlane() {
        HidePlane();
        GetComponent<NetworkView>().RPC("RPCHidePlane", RPCMode.Others);
    }

    public void ServerHideAllPlane() {
        GetComponent<NetworkView>().RPC("RPCHidePlane", RPCMode.Others);
    }

    /// <summary>
    /// Runs only on the owner of a Gaming plane, so each collision is decided once, by the peer
    /// that controls the plane.
    /// </summary>
    private void DoCollision( Collider2D coll ) {
        if ( isMine == false ) return;
        if ( myStats != PlaneStats.Gaming ) return;

        Transform otherTF = coll.transform;

        // Bumping into a robot pushes both apart.
        var robotPlane = otherTF.GetComponent<RobotPlaneController>();
        if ( robotPlane != null && robotPlane.isGaming == true ) {
            // The push vector points from the other body to this plane at 0.6 scale: this plane at
            // (2,1) and a robot at (1,1) give (0.6,0) here and (-0.6,0) on the robot.
            var hitPosition = new Vector2(transform.position.x - otherTF.position.x, transform.position.y - otherTF.position.y);
            hitPosition *= 0.6f;

            msController.AddHitForce(hitPosition);
            Vector3 opponentForce = (-1f) * hitPosition;
            robotPlane.AddHitForce(opponentForce);
        }

        var otherPlane = otherTF.GetComponent<MSOnlinePlane>();
        // A body that is not a plane counts as a hazard unless it is tagged Player or Coin.
        // PVPKillerNotifier names the plane that fired it: no killer means an environmental death,
        // a different plane means a PvP kill, and this plane's own projectile does nothing.
        if ( otherPlane == null ) {
            if ( coll.CompareTag("Player") 
              || coll.CompareTag("Coin") ) {
                return;
            }
            
            MSOnlinePlane killerPlane = null;
            var killerNotifier = coll.GetComponent<PVPKillerNotifier>();
            if ( killerNotifier != null ) {
                killerPlane = killerNotifier.killerPlane;
            }

            if ( killerPlane == null ) {
                RPCDoDying(false);
                if ( QuickOnlineGameManager.isPracticeMode ) StatsManager.UpdateKillerStats( coll.gameObject );
                
                // ANALYTICS
                GameAnalytics.DieEnemyEvent( ExpansionManager.curActiveWorld.ToString(), coll.gameObject.name );
            } else if ( killerPlane != this ) {
                Handheld.Vibrate();
                RPCDoDying(true);
                KilledByOtherPlane( killerPlane );

                GameAnalytics.DieWeaponEvent( coll.gameObject.name );
            }

        } else if ( otherPlane.myStats == PlaneStats.Gaming ) {
            var hitPosition = new Vector2(transform.position.x - otherTF.position.x, transform.position.y - otherTF.position.y);
            hitPosition *= 0.6f;

            msController.AddHitForce(hitPosition);
            Vector3 opponentForce = (-1f) * hitPosition;
            // The other plane moves on its owner's peer, so its share of the push goes out as an
            // RPC to every other peer instead of being applied here.
            otherPlane.GetComponent<NetworkView>().RPC("RPCAddHitForce", RPCMode.Others, opponentForce);
            
        }
    }

    private void OnTriggerEnter2D( Collider2D other ) {
        // The collision runs first; if it kills this plane, myStats is already Died and the loot
        // and coin checks below return early.
        DoCollision( other );

        if ( Network.isServer ) {
            // Server handles loot through OnlineLootBase.
            if ( myStats != PlaneStats.Gaming ) return;

            var loot = other.GetComponent<OnlineLootBase>();
            if ( loot != null ) loot.DoLoot( this );
        }

        // A coin needs both the Coin tag and a name containing Coin. Every peer plays the collect
        // animation, but only the owner shows the gain popup.
        if ( other.tag == "Coin" 
          && other.gameObject.name.Contains("Coin") ) {
            if ( myStats != PlaneStats.Gaming ) return;
            if ( isMine ){
                TokenManager.GenerateGainCoinPopUp(1);
            }
            other.GetComponent<Animation>().Play("collectCoin");
        }
    }

    /// <summary>
    /// Returns at once when the plane is already Died, so repeated calls from forwarded RPCs do
    /// nothing; a dedicated server host only records the state change.
    /// </summary>
    private void DoDying(bool isKilledByPlayer = false) {
        if ( myStats == PlaneStats.Died ) return;

        if ( ( Network.isServer ) && ( DedicateServer.instance != null ) ) {
            myStats = PlaneStats.Died;
            return;
        }

        // The owner ends its game and sends its final time to every peer, itself included through
        // RPCMode.All.
        if ( isMine ) {
            GameManager.SetGameOver();
            if ( QuickOnlineGameManager.isPracticeMode ) {
                ShareManager.TakeCameraScreenshot( UIShareBoard.SetTexture );
            }
            GetComponent<NetworkView>()
                .RPC("RPCSetScore", RPCMode.All, GameManager.finalGameTime);
        }

        GetComponent<Collider2D>().enabled = false;

        if ( !isAllOtherPlanesDied ) {
            // If its the last plane died, just ignore it.
            ToggleSoulWeapon(true);
        }

        // One coin, plus twice the weapon level when a player made the kill while the weapon was
        // shown, so a level 2 weapon drops 5.
        int coinAmount = 1;
        if ( isKilledByPlayer )
        if (isWeaponEquipped)
            coinAmount += WeaponDatabase.GetItem( weaponID ).level * 2;

        // Coin drops use the same check: with one other plane still Gaming, coins spawn, and once
        // that plane is dead, none do.
        if ( !isAllOtherPlanesDied ) {
            CoinsGenerator.SpawnMultipleCoins( transform.position, coinAmount );
        }

        if (useWeapon)
            ToggleWeapon(false);

        // Set after the steps above, so listeners see Died only once the drops and weapon hiding
        // are done.
        myStats = PlaneStats.Died;

        // In a custom room the last plane to die is the winner; the host judges the round.
        if ( MSGameManager.instance != null ) {
            MSGameManager.lastWinner = this;
            if ( Network.isServer ) MasterServerMatch.instance.CheckAndEndGame();
        }
    }

    /// <summary>
    /// Removes the entries for destroyed planes, which Unity compares equal to null.
    /// </summary>
    public static void CleanAllPlaneList() {
        allPlanes.RemoveAll( (item) => {
            return ( item == null );
        });
    }

    /// <summary>
    /// Takes the plane out of play without dying: the collider is off, the state is Hide, the
    /// weapons are hidden, and the owner is told to wait.
    /// </summary>
    public void InspectMode() {
        GetComponent<Collider2D>().enabled = false;

        myStats = PlaneStats.Hide;

        if (useWeapon) {
            ToggleWeapon(false);
            ToggleSoulWeapon(false);
        }

        // Update Top text.
        if ( GetComponent<NetworkView>().isMine ) {
            UIMiddleText.Set( string.Format( HEX_WHITE,
                StringHelper.Localize("Waiting for other players to finish their last game.")
            ));
        }
    }

    /// <summary>
    /// Called on the victim's owner. RPCKillCountPlus goes to the other peers, and only the
    /// killer's owner acts on it. The loot RPC reaches every peer and spawns coins at the victim's
    /// position that home to the killer.
    /// </summary>
    public void KilledByOtherPlane( MSOnlinePlane killerPlane ) {
        killerPlane.NotifyKillerCountPlus();

        // Loot
        // spawn numbers of coins at the place where you got hit. Then begin to homing to the body who attack you.
        killerPlane.GetComponent<NetworkView>().RPC("RPCGenerateKillLoot", RPCMode.All, this.transform.position, 
            MSOnlinePlane.KILL_PLAYER_COIN_REWARD_AMOUNT);

        // Top text.
        BroadcastBeKillInfo( killerPlane );

        // Restarts the victim's own kill streak.
        KillManager.ResetKillingSpree();
    }

    /// <summary>
    /// Shows three views of the same kill. Locally the victim sees the killer in blue and itself in
    /// red, the killer's owner sees those colours swapped, and every other owner sees both names in
    /// blue.
    /// </summary>
    public void BroadcastBeKillInfo( MSOnlinePlane killerPlane ) {
        UITopText.SetDuration(StringHelper.Localize(
                "{0} killed {1}", new object[]{
                    string.Format(HEX_BLUE, 
                        killerPlane.playerName
                    ),
                    string.Format(HEX_RED, playerName)
                }
            )
        ,2.2f );

        killerPlane.NotifyPlaneOwnerOnTopText(
            "{0} killed {1}", 
            string.Format( HEX_RED, killerPlane.playerName ),
            string.Format( HEX_BLUE, playerName ) );

        foreach ( var item in allPlanes ) {
            if ( item != null
              && item != killerPlane
              && item != this ){
                item.NotifyPlaneOwnerOnTopText(
                    "{0} killed {1}", 
                    string.Format( HEX_BLUE, killerPlane.playerName ),
                    string.Format( HEX_BLUE, playerName ) );
            }
        }
    }

    /// <summary>
    /// Each call sets the state and fires its event, even when the value is unchanged.
    /// </summary>
    public void ToggleWeapon( bool enable = true ) {
        if ( enable ) {
            myWeaponState = WeaponState.Show;
        } else {
            myWeaponState = WeaponState.Hide;
        }
    }

    public void ToggleSoulWeapon( bool enable = true ) {
        if ( enable ) {
            mySoulWeaponState = WeaponState.Show;
        } else {
            mySoulWeaponState = WeaponState.Hide;
        }
    }
    
    public void DoRevive() {
        myStats = PlaneStats.Gaming;
    }

    /// <summary>
    /// Only the owner's controller runs, and the collider and coin total are reset for the new
    /// round.
    /// </summary>
    public void ResetOnlinePlane() {
        msController.isRunning = isMine;
        myStats = PlaneStats.Gaming;
        GetComponent<Collider2D>().enabled = true;
        totalCoinEarned = 0;
    }

    public void ResetAllPlanePos() {
        foreach ( var pln in allPlanes ) {
            if ( pln != null ) pln.ResetLanGamePos();
        }
    }

    /// <summary>
    /// In practice mode without a dedicated server, the plane goes to the origin and the method
    /// returns before the sync positions are updated.
    /// </summary>
    public void ResetLanGamePos() {
        // Quick start special setting.
        if ( DedicateServer.instance == null && QuickOnlineGameManager.isPracticeMode ) {
            transform.position = Vector3.zero;
            return;
        }

        // Numbers 0 to 3 map to four slots around the centre, so number 2 goes to (-1.5,-3); any
        // other number keeps the current position.
        switch ( number ) {
            case 0:
                transform.position = new Vector3(-1.5f, 3f, 0f);
                break;
            case 1:
                transform.position = new Vector3(1.5f, 3f, 0f);
                break;
            case 2:
                transform.position = new Vector3(-1.5f, -3f, 0f);
                break;
            case 3:
                transform.position = new Vector3(1.5f, -3f, 0f);
                break;
            default:
                break;
        }
        syncStartPosition = transform.position;
        syncEndPosition = transform.position;
    }

    public static void ResetReady() {
        foreach (var pln in allPlanes) {
            pln.isReadyToPlay = false;
        }
    }

    /// <summary>
    /// RPCMode.All makes every peer, the sender included, add num to its copy of totalCoinEarned.
    /// </summary>
    public void UpdateTotalCoinsAward( int num ) {
        GetComponent<NetworkView>().RPC("RPCUpdateCoinsGained", RPCMode.All, num);
    } 

    /// <summary>
    /// Clears the subscribers once the plane is gone; outside practice mode a leave message is
    /// shown.
    /// </summary>
    void OnDestroy() {
        onDyingEvent = null;

        if ( !QuickOnlineGameManager.isPracticeMode ) {
            UITopText.SetDuration(StringHelper.Localize("{0} left", 
                string.Format( HEX_BLUE, playerName ) ),
            2.2f );
        }
    }


    // for UI Game Play.
    public void ProcessKillScorePlus() {
        // The local count goes up first, then the new total is sent so other peers overwrite their
        // value rather than add to it.
        killcount++;
        TokenManager.GenerateGainCoinPopUp(KILL_PLAYER_COIN_REWARD_AMOUNT);
        KillManager.AddKill();
        GetComponent<NetworkView>().RPC("RPCSetKillCount", RPCMode.Others, killcount);
    }

    // Server only
    public static void ResetPlaneNumber() {
        // Once nulls are removed, numbers follow list order, so [A, null, C] becomes A=0 and C=1;
        // each RPCSetNumber forwards its value because this runs on the host.
        if ( Network.isServer ) {
            CleanAllPlaneList();
            for ( int i = 0; i < allPlanes.Count; i++ ) {
                allPlanes[i].RPCSetNumber(i);
            }
        }
    }

    #region RPC Section
    
#region Sync
    /// <summary>
    /// Raises onDyingEvent on every call, even when DoDying then returns because the plane is
    /// already dead. The owner forwards the death with the same flag and stops its controller;
    /// receivers are not owners, so they do not forward it again.
    /// </summary>
    [RPC]
    public void RPCDoDying(bool isKilledByPlayer = false) {
        if ( onDyingEvent != null ) {
            onDyingEvent(this, new EventArgs());
        }
        DoDying(isKilledByPlayer);
        if (isMine) {
            GetComponent<NetworkView>().RPC("RPCDoDying", RPCMode.Others, isKilledByPlayer);
            msController.isRunning = false;
        }
    }

    [RPC]
    public void RPCHidePlane() {
        HidePlane();
    }

    /// <summary>
    /// Every peer sets the ready flag and updates the panel; the owner relays the call, and a host
    /// with a match manager then asks MSGameManager to check for a restart.
    /// </summary>
    [RPC]
    public void RPCSetReadyToPlay() {
        isReadyToPlay = true;
        UIEndingPanel.instance.UpdateAllReadyInfo();
        if ( isMine ) {
            GetComponent<NetworkView>().RPC("RPCSetReadyToPlay", RPCMode.Others);
        }
        if ( Network.isServer && MSGameManager.instance != null ) {
            MSGameManager.instance.CheckRestartGame();
        }
    }

    /// <summary>
    /// A host-driven reset that the host applies and then relays to others.
    /// RPCServerResetOnlinePlane below is sent with RPCMode.All instead, so it needs no relay.
    /// </summary>
    [RPC]
    public void RPCResetOnlinePlane() {
        ResetLanGamePos();
        ResetOnlinePlane();
        if (Network.isServer) {
            GetComponent<NetworkView>().RPC("RPCResetOnlinePlane", RPCMode.Others);
        }
    }

    [RPC]
    public void RPCServerResetOnlinePlane() {
        ResetLanGamePos();
        ResetOnlinePlane();
    }
    public void ServerResetOnlinePlane() {
        GetComponent<NetworkView>().RPC("RPCServerResetOnlinePlane", RPCMode.All);
    }

    /// <summary>
    /// Win-round values come from the host, which relays them; clients only store them.
    /// </summary>
    [RPC]
    public void RPCResetWinRounds() {
        totalWinCount = 0;
        if (Network.isServer) {
            GetComponent<NetworkView>().RPC("RPCResetWinRounds", RPCMode.Others);
        }
    }

    [RPC]
    public void RPCSetWinRounds(int wr) {
        totalWinCount = wr;
        if (Network.isServer) {
            GetComponent<NetworkView>().RPC("RPCSetWinRounds", RPCMode.Others, wr);
        }
    }

    [RPC]
    public void RPCSetUpAttributes(int colorIndex, int spriteId, string onlinePlayerName, int myNum, int myWeaponID, int totalKillCount, bool isComboAvaliable) {
        // An out-of-range colour index leaves color unchanged.
        if ( colorIndex >= 0 && colorIndex < MatchPlayerInfo.CIRCLE_COLORS.Count() ) {
            color = MatchPlayerInfo.CIRCLE_COLORS[ colorIndex ];
        }
        flyerId = spriteId;
        playerName = onlinePlayerName;
        name = playerName;
        number = myNum;
        weaponID = myWeaponID;
        totalKilled = totalKillCount;
        canActivateCombo = isComboAvaliable;
        UpdateOnStartClient();

        string hexFormat = HEX_BLUE;
        if ( isMine )
            hexFormat = HEX_RED;

        // The owner rebroadcasts with OthersBuffered so peers that join later still receive these
        // attributes; remote clients other than the host announce the new player.
        if ( GetComponent<NetworkView>().isMine ) {
            GetComponent<NetworkView>().RPC("RPCSetUpAttributes", RPCMode.OthersBuffered, colorIndex, 
                spriteId, onlinePlayerName, myNum, myWeaponID, totalKilled, isComboAvaliable);
        } else if ( !Network.isServer ) {
            UITopText.SetDuration( StringHelper.Localize("{0} entered", 
                string.Format(hexFormat, playerName)), 
                2.2f );
        }
    }

    [RPC]
    public void RPCSetMiddleText(string s) {
		// The host shows no middle text; clients show it for 3 s.
		if (Network.isServer) {
            return;
		}
        UIMiddleText.SetDuration(s, 3);
    }

    [RPC]
    private void RPCSetKillCount(int count) {
        killcount = count;
    }

    [RPC]
    private void RPCSetScore(float s) {
        score = s;
    }

    [RPC]
    public void RPCDoRevive() {
        DoRevive();
        if (isMine) {
            GetComponent<NetworkView>().RPC("RPCDoRevive", RPCMode.Others);
        }
    }

    [RPC]
    public void RPCSetNumber(int n) {
        number = n;
        if ( Network.isServer ) {
            GetComponent<NetworkView>().RPC("RPCSetNumber", RPCMode.Others, n);
        }
    }

    [RPC]
    public void RPCInspectMode() {
        InspectMode();
        if (isMine) {
            GetComponent<NetworkView>().RPC("RPCInspectMode", RPCMode.Others);
        }
    }

    [RPC]
    public void RPCToggleWeapon(bool enable) {
        ToggleWeapon(enable);
        if (isMine) {
            GetComponent<NetworkView>().RPC("RPCToggleWeapon", RPCMode.Others, enable);
        }
    }
    
    /// <summary>
    /// The host grants the weapon pickup and relays it; clients only show the weapon.
    /// </summary>
    [RPC]
    public void RPCLootWeapon() {
        ToggleWeapon(true);
        if (Network.isServer) {
            GetComponent<NetworkView>().RPC("RPCLootWeapon", RPCMode.Others);
        }
    }

    [RPC]
    public void RPCCleanAllPlaneList() {
        CleanAllPlaneList();
    }

    public void NotifyKillerCountPlus() {
        GetComponent<NetworkView>().RPC("RPCKillCountPlus", RPCMode.Others);
    }

    /// <summary>
    /// Sent from the victim's side, but only the peer that owns this killer plane counts the kill.
    /// </summary>
    [RPC]
    public void RPCKillCountPlus() {
        // Called in client only.
        if ( isMine ) {
            ProcessKillScorePlus();
        }
    }

    public void NotifyPlaneOwnerOnTopText(string txt, string player1Name, string player2Name) {
        GetComponent<NetworkView>().RPC("RPCNotifyPlaneOwnerOnTopText", RPCMode.Others, txt, player1Name, player2Name);
    }

    /// <summary>
    /// Sent to the other peers and shown only on the owner's copy, so only the owning player sees
    /// the message, and only when that owner is not the sender.
    /// </summary>
    [RPC]
    public void RPCNotifyPlaneOwnerOnTopText(string txt, string player1Name, string player2Name) {
        if (isMine) {
            UITopText.SetDuration(StringHelper.Localize(txt, new object[]{player1Name, player2Name}), 2.2f);
        }
    }

    public void ToggleMyTopText(string s) {
        GetComponent<NetworkView>().RPC("RPCToggleMyTopText", RPCMode.Others, s);
    }

    [RPC]
    public void RPCToggleMyTopText(string s) {
        if (isMine) {
            UITopText.Set(s);
        }
    }

    [RPC]
    private void RPCUpdateCoinsGained( int num ) {
        totalCoinEarned += num;
    }

    // to all client, spawn numbers of homing coins
    [RPC]
    public void RPCGenerateKillLoot( Vector3 pos, int num ) {
        // Invoked on the killer's NetworkView, so the coins home to the killer's transform; the
        // host spawns none.
        if ( Network.isServer )
            return;
        CoinsGenerator.SpawnHomingCoins(pos, transform, num);
    }

    // local event, all client are redirect to spawn coins
    [RPC]
    public void RPCGenerateKillLootEvent( Vector3 pos, int num ) {
        // Unlike RPCGenerateKillLoot, this also runs on the host, and the owner additionally shows
        // the gain popup.
        if ( isMine ) {
            TokenManager.GenerateGainCoinPopUp(num);
        }
        CoinsGenerator.SpawnHomingCoins(pos, transform, num);
    }

    /// <summary>
    /// Adds an entry to the component's context menu in the editor that sends a test message to
    /// every peer's middle text.
    /// </summary>
    [ContextMenu("TestingFunction")] 
    public void TestingFunction() {
        GetComponent<NetworkView>().RPC("RPCSetMiddleText", RPCMode.All, "Testing Function");
    }

#endregion

    #endregion
}
