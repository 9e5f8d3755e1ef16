/*
 * Holds one player's row in the lobby and keeps its name, circle color, plane sprite, ready flag,
 * player number and the shared round count in step across peers through NetworkView RPCs. Each RPC
 * method applies the value locally and, on the peer owning the NetworkView (the server, for the
 * player number), sends the same RPC to the others, so local clicks and remote calls share one
 * path. Start registers the row with MasterServerMatch and sets it up as local or other player.
 * When every row is ready, the server starts the LAN game. Name and round count persist in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MatchPlayerInfo : MonoBehaviour {

    // For PlayerPronfile: My Info
    private const string PREF_MY_LOBBY_PLAYER_NAME = "MyLobbyPlayerName";
    private const string PREF_MY_LOBBY_GAME_ROUNDS = "MyLobbyGameRounds";

	public Button colorButton;
	public Button readyButton;
    public Button gameRoundsMinusButton;
    public Button gameRoundsPlusButton;
    public InputField nameInput;
    public Text readyInfo;
    public Image planeSprite;
    public Image circleSprite;

    public string myPlayerName = string.Empty;
    public int myPlaneSpriteId = -1;
	public bool isReady = false;

    public Color myColor;
	public int myColorIndex = 0;
    public int myGameRounds = 3;
    public int myNumber = 0;

    /// <summary>
    /// The index into this array is what travels over RPC; RPCColorChange ignores indices outside 0
    /// to 7, and OnColorClicked steps through the entries in order, wrapping from the last back to
    /// the first.
    /// </summary>
    public static readonly Color[] CIRCLE_COLORS = {
        new Color(1, 0, 0, 0.5f), // red
        new Color(1, 1, 0, 0.5f), // yellow
        new Color(1, 0, 1, 0.5f), // magenta
        new Color(1, 1, 1, 0.5f), // white
        new Color(0, 0, 0, 0.5f), // black
        new Color(0, 1, 1, 0.5f), // cyan
        new Color(0, 0, 1, 0.5f), // blue
        new Color(0, 1, 0, 0.5f), // green
    };

    private static readonly Color COLOR_READY_BTN_JOIN = new Color(255 / 255.0f, 0 / 255.0f, 101 / 255.0f);
    private static readonly Color COLOR_READY_BTN_NOT_READY = new Color(34 / 255.0f, 44 / 255.0f, 55 / 255.0f);
    private static readonly Color COLOR_READY = new Color(0, 0.8f, 0.8f);
    private static readonly Color COLOR_TRANSPARENT = new Color(0, 0, 0, 0);
    private static readonly Color COLOR_OTHER_PLAYER = new Color(250 / 255.0f, 250 / 255.0f, 250 / 255.0f);
    private static readonly Color COLOR_LOCAL_PLAYER = new Color(180 / 255.0f, 180 / 255.0f, 180 / 255.0f);
    private const string NOT_READY_STR = "WAITING";
    private const string READY_STR = "Ready";

    /// <summary>
    /// Static, so it is shared by every row in the process; only the server advances it, once per
    /// row that starts, so rows get numbers 0, 1, 2 and so on in the order they start on the
    /// server.
    /// </summary>
    public static int playerCounter = 0;
    private void Start()
    {
        // Move up is instantiated
        MasterServerMatch.instance.AddPlayerInfoToList(transform);
        transform.localScale = Vector3.one;

        // About Network
        if (GetComponent<NetworkView>().isMine)
            OnStartLocalPlayer();
        else
            SetupOtherPlayer();

        if (Network.isServer)
        {
            // Runs on the server for every row, remote players' rows included; RPCSetPlayerNum
            // forwards the number because this peer is the server.
            RPCSetPlayerNum(playerCounter);
            playerCounter++;
        }
    }

    public void OnStartLocalPlayer()
    {
        // If exists record in pref, use it.
        // Else if the name is possible, use it.
        // Else use "PlayerX"
        string localPlayerName = PlayerPrefs.GetString(PREF_MY_LOBBY_PLAYER_NAME);
        if (string.IsNullOrEmpty(localPlayerName)) {
            // A name is usable when it is not empty and differs from the localized "You"; for
            // example, an empty preference and a myName of "You" fall through to "PlayerX".
            if (!string.IsNullOrEmpty(ScoreManager.myName) && ScoreManager.myName != StringHelper.Localize("You"))
                RPCChangePlayerName(ScoreManager.myName);
            else
                RPCChangePlayerName("PlayerX");
        } else {
            // Because this row is owned locally, RPCChangePlayerName writes the name back to the
            // preference and forwards it to the other peers.
            RPCChangePlayerName(localPlayerName);
        }

        // Color default
        myColor = new Color(1, 0, 0, 0.5f); // red
        myColorIndex = 0;
        RPCColorChange(myColorIndex);

		// My game rounds default
        myGameRounds = PlayerPrefs.GetInt(PREF_MY_LOBBY_GAME_ROUNDS, 3);
		RPCGameRoundsChange (myGameRounds);

		// Share objects from Master Server Match
		colorButton = UnityStandardAssets.Network.LobbyPlayerList.instance.colorButton;
		// These buttons belong to the shared LobbyPlayerList, not to this row, so after the
		// listener resets below they carry the handlers of whichever local row ran this setup
		// last.
		readyButton = UnityStandardAssets.Network.LobbyPlayerList.instance.readyButton;
		gameRoundsMinusButton = UnityStandardAssets.Network.LobbyPlayerList.instance.gameRoundsMinusButton;
        gameRoundsPlusButton = UnityStandardAssets.Network.LobbyPlayerList.instance.gameRoundsPlusButton;
		// Change button color to match color
		colorButton.GetComponent<Image>().color = myColor;

        myPlaneSpriteId = FlyerManager.currentFlyerItem.id;
        RPCPlaneSpriteIdChange(myPlaneSpriteId);
        circleSprite.color = myColor;
        
		// Prepare button onClick Event
		// do NOT put onClick Event in Unity GUI
		colorButton.onClick.RemoveAllListeners();
		colorButton.onClick.AddListener (OnColorClicked);
		readyButton.onClick.RemoveAllListeners();
		readyButton.onClick.AddListener (OnReadyClicked);
		readyButton.interactable = true;
		gameRoundsMinusButton.onClick.RemoveAllListeners();
		gameRoundsMinusButton.onClick.AddListener (OnGameRoundsMinusClicked);
        gameRoundsPlusButton.onClick.RemoveAllListeners();
        gameRoundsPlusButton.onClick.AddListener (OnGameRoundsPlusClicked);
        nameInput.onEndEdit.RemoveAllListeners();
        nameInput.onEndEdit.AddListener (OnNameChanged);

        SetupLocalPlayer();
    }

    private void SetupOtherPlayer()
    {
        nameInput.interactable = false;
        GetComponent<Image>().color = COLOR_OTHER_PLAYER;
        circleSprite.color = myColor;
        readyInfo.text = StringHelper.Localize(NOT_READY_STR);
    }
    private void SetupLocalPlayer()
    {
        nameInput.interactable = true;
        GetComponent<Image>().color = COLOR_LOCAL_PLAYER;
        readyInfo.text = StringHelper.Localize(NOT_READY_STR);
    }

    // Methods for OnClick events

    [RPC]
	private void RPCChangePlayerName (string playerName)
	{
		// Only the owner saves and forwards, and it forwards the untrimmed name; each peer, owner
		// included, shortens it with StripName and a limit of 8, so the preference holds the full
		// text typed.
		if (GetComponent<NetworkView>().isMine)
        {
            PlayerPrefs.SetString(PREF_MY_LOBBY_PLAYER_NAME, playerName);
            GetComponent<NetworkView>().RPC("RPCChangePlayerName", RPCMode.Others, playerName);
        }
        myPlayerName = StringHelper.StripName (playerName, 8);
		nameInput.text = myPlayerName;
	}

    [RPC]
    private void RPCPlaneSpriteIdChange(int spriteID)
    {
        myPlaneSpriteId = spriteID;
        SetPlaneSprite(spriteID);
        // Receivers do not own the NetworkView, so they apply the sprite without sending it back.
        if (GetComponent<NetworkView>().isMine)
        {
            GetComponent<NetworkView>().RPC("RPCPlaneSpriteIdChange", RPCMode.Others, spriteID);
        }
    }
    
    public void SetPlaneSprite(int id)
    {
        planeSprite.sprite = FlyerDatabase.GetItem(id).sprite;        
    }

    [RPC]
	private void RPCColorChange(int idx)
	{
        // An out-of-range index returns before any state changes, so nothing is forwarded either.
        if (idx < 0 || idx >= CIRCLE_COLORS.Length)
            return;

        myColor = CIRCLE_COLORS[idx];
        myColorIndex = idx;
        circleSprite.color = myColor;

		// Change color button color
		if (colorButton != null) {
			colorButton.GetComponent<Image> ().color = myColor;
		}

		// We need to send the team to other players two!
		if (GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView> ().RPC ("RPCColorChange", RPCMode.Others, idx);
	}

	[RPC]
	private void RPCSetReady (bool ready)
	{
        // set ready
		isReady = ready;
        readyInfo.text = StringHelper.Localize(READY_STR);

		// We need to send to other players two!
		if (GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView> ().RPC ("RPCSetReady", RPCMode.Others, ready);

        // Only the server decides: it receives every player's ready RPC, so the call that makes
        // the last row ready is the one that starts the game.
        if (Network.isServer && AllReadyCheck())
			MasterServerMatch.instance.ServerStartLanGame ();
	}

    [RPC]
    public void RPCLobbyEnterGame()
    {
        MasterServerMatch.instance.LobbyEnterGame();

        // Player->Enter->LobbyEnterGame
        if (GetComponent<NetworkView>().isMine)
        {
            GetComponent<NetworkView>().RPC("RPCLobbyEnterGame", RPCMode.Others);
        }
    }

    //board the match to see if everyone is readly

    private bool AllReadyCheck()
    {
        // Walks every child of the shared list, and each child must carry a MatchPlayerInfo. An
        // empty list counts as all ready.
        foreach (Transform item in UnityStandardAssets.Network.LobbyPlayerList.instance.playerListContentTransform) {
            if (!item.GetComponent<MatchPlayerInfo>().isReady) {
                return false;
            }
        }
        return true;
    }

    [RPC]
	private void RPCGameRoundsChange (int gameRounds){
		// The value is not stored on this row; it goes straight to the shared round display, so
		// the last change received from any peer is what shows. myGameRounds changes only on the
		// peer whose buttons were clicked.
		UnityStandardAssets.Network.LobbyPlayerList.instance.UpdateGameRounds(gameRounds);

		// We need to send to other players two!
		if (GetComponent<NetworkView>().isMine) {
			GetComponent<NetworkView> ().RPC ("RPCGameRoundsChange", RPCMode.Others, gameRounds);
            PlayerPrefs.SetInt(PREF_MY_LOBBY_GAME_ROUNDS, gameRounds);
        }
	}

	[RPC]
	private void RPCSetPlayerNum (int num)
	{
		myNumber = num;

		// Forwarding is gated on being the server, not on ownership, so clients only receive
		// numbers.
		if (Network.isServer)
			GetComponent<NetworkView> ().RPC ("RPCSetPlayerNum", RPCMode.Others, num);
	}

	public void OnColorClicked()
	{
        // Red -> Yellow -> Magenta -> White -> Black -> Cyan -> Blue -> Green -> Red ...
        int idx = System.Array.IndexOf(CIRCLE_COLORS, myColor);
        if (idx < 0) idx=0;

        idx = (idx + 1) % CIRCLE_COLORS.Length;

        RPCColorChange(idx);
	}

	public void OnReadyClicked()
	{
		// The count includes this row, so one or fewer means the player is alone.
		if (MasterServerMatch.instance.playerInfoList.childCount <= 1) {
			MasterServerMatch.instance.infoPanel.Show ("Need 1 more player","OK",null);
			return;
		}
		// Change the button text to "I'm Ready!""
		Text btnText = readyButton.transform.GetChild (0).GetComponent<Text>();
		btnText.text = StringHelper.Localize(READY_STR);
		btnText.color = COLOR_READY;
		readyButton.interactable = false;
		RPCSetReady (true);
	}

	public void OnGameRoundsMinusClicked()
	{
		// Only decrements from 2 or more, so a click at 1 leaves the count at 1.
		if (myGameRounds >=2)
        {
            myGameRounds--;
			RPCGameRoundsChange (myGameRounds);
		}
	}

	public void OnGameRoundsPlusClicked()
	{
		myGameRounds += 1;
		RPCGameRoundsChange (myGameRounds);
	}
    /// <summary>
    /// Sends 0 and then the real value, so every peer and the shared display receive a change even
    /// when the count stays the same; myGameRounds and the saved preference end at the original
    /// value.
    /// </summary>
    public void OnGameRoundsPlusUnchangedHack()
    {
        int tmpGameRounds = myGameRounds;
        myGameRounds = 0;
        RPCGameRoundsChange(myGameRounds);

        myGameRounds = tmpGameRounds;
        RPCGameRoundsChange(myGameRounds);
    }
    public void OnNameChanged(string str)
    {
        RPCChangePlayerName(str);
    }
}
