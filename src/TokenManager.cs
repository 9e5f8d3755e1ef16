/*
 * Tracks ticket tokens. Awake loads the tokens from the database and indexes them by rank, and
 * during play each token's ticket spawns once until Reset clears the flags. A ticket for a rank
 * whose ships are all owned becomes a coin reward instead. Collecting a ticket raises that token's
 * count unless tokens plus owned ships already cover the rank, and spending one bumps a counter
 * kept in PlayerPrefs. Several static methods reach the serialized prefabs through the singleton,
 * so Awake must run before they are called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TokenManager : MonoBehaviour {

	// consts
	const string PREF_NUM_TOKENS_USED = "NumTokensUsed";
	/// <summary>
	/// Margin kept from the screen edges when a ticket is placed at random.
	/// </summary>
	const float TICKET_X_SPAWN_OFFSET = 1;
	const float TICKET_Y_SPAWN_OFFSET = 1;

	// singleton
	static TokenManager _instance;

	// data member
	static bool [] _isTicketGeneratedArray = new bool[5];
	/// <summary>
	/// Awake replaces this list and the entries of _tokensDictByRank below, so a second Awake keeps
	/// one token per rank.
	/// </summary>
	static List<TokenItem> _tokens = new List<TokenItem>();
	/// <summary>
	/// When two tokens share a rank, the later one overwrites the earlier entry.
	/// </summary>
	static Dictionary<int, TokenItem> _tokensDictByRank = new Dictionary<int, TokenItem>();

	// properties
	public static int numTokensUsed{
		// Reads 0 when the key has never been saved.
		get{ return PlayerPrefs.GetInt(PREF_NUM_TOKENS_USED); }
		set{	
			PlayerPrefs.SetInt( PREF_NUM_TOKENS_USED, value ); 
		}
	}

	public static bool hasOwnedTokens{
		get{
			// True as soon as any token has a positive count; an empty list gives false.
			foreach(TokenItem token in _tokens){
				if( token.numOwned > 0 ){
					return true; // found any ticket with quantity > 0
				}
			}
			return false; // no any ticket wit quantity > 0
		}
	}

	// serialized fields
	[SerializeField] GameObject _gainCoinPopUpPrefab;
	/// <summary>
	/// Indexed by token id minus one, so ids are 1-based: id 1 uses element 0.
	/// </summary>
	[SerializeField] GameObject[] _tokenPerfabs;
	[SerializeField] bool _debugMode = false;

	// called by the public static method, use to reset when expansion switches so tickets could di again
	public static void Reset () {
		// A fresh array clears every generated flag, so each ticket can spawn once more.
		_isTicketGeneratedArray = new bool[5];
	}
		
	// unity methods
	void Awake(){
		
		//Database stuff
		_tokens = DatabaseManager.GetItems<TokenItem>();
		foreach (TokenItem token in _tokens) {
			_tokensDictByRank[token.rank] = token;
		}

		_instance = this; // singleton assign
	}

	// public static methods
	public static void CheckGenerateTicket( float duration, bool autoCollect = true ){

		// Does nothing before Awake has set the singleton.
		if( _instance == null ){
			return;
		}
		// Only the first token not yet generated is considered, and the loop stops after it either
		// way, so tickets spawn one per call in list order. With ranks 15 then 25 and duration 30,
		// the first call spawns the rank 15 ticket and the next call the rank 25 one. With
		// duration 20, the second call spawns nothing.
		foreach( TokenItem token in _tokens ){
			if( IsTicketGenerated(token.id) ){
				continue; 
			}

			if( duration >= token.rank ){
				ToggleTokenGenerated(token.id, true); // set false for not regenerating
				GenerateTicket(token.id, autoCollect);
			}

			break;
		}
	}


	// misc
	static bool IsTicketGenerated( int tokenId ){
		// Ids above the prefab count are rejected with a warning and treated as not generated.
		if( tokenId > _instance._tokenPerfabs.Length ){
			Debug.LogWarning("TokenManager:GetTokenGO - invalid tokenId=" + tokenId);
			return false;
		}
		// Id 5 maps to index 4, the last of the five flags.
		return _isTicketGeneratedArray[ tokenId - 1 ];
	}
	static void ToggleTokenGenerated( int tokenId, bool isGenerated = true ){
		if( tokenId > _instance._tokenPerfabs.Length ){
			Debug.LogWarning("TokenManager:GetTokenGO - invalid tokenId=" + tokenId);
			return;
		}
		_isTicketGeneratedArray[ tokenId - 1 ] = isGenerated;
	}

	static void GenerateTicket( int tokenId, bool autoCollect = false ){

		GameObject ticketGO = null;

		TokenItem ticketItem = GetTokenItem(tokenId);

		if( ticketItem == null ){
			Debug.LogWarning("TokenManager:GenerateToken - invalid tokenId=" + tokenId);
			return;
		}

		// cancel because full etoken		
		if( FlyerDatabase.GetFlyerItemGroupByRank(ticketItem.rank).ownedAll ){

			if( _instance._debugMode ){
				Debug.Log("TokenManager:GenerateToken - Cancel generating ticket because player already owned all ship for rank: " + ticketItem.rank );
			}

			// instead of spawning ticket, spawn coin reward directly
			GenerateGainCoinPopUp( GetNumCoinsRewardFullToken(ticketItem.rank) );
			return;
		}

		ticketGO = Instantiate( GetTokenGO(tokenId) );

		if( autoCollect ){
			// auto collect
			Ticket ticket = ticketGO.GetComponent<Ticket>();
			if( ticket != null ){
				ticket.AutoCollect();
			}
		}
		else{
			// give a random place
			Vector3 ticketPost = Vector3.zero;
			ticketPost.x = UnityEngine.Random.Range( ScreenHelper.minX + TICKET_X_SPAWN_OFFSET, ScreenHelper.maxX - TICKET_X_SPAWN_OFFSET );
			// A random 0 or 1 chooses the lower or the upper range for the y position.
			int halfApply = UnityEngine.Random.Range(0, 2);
			if( halfApply <= 0 ){
				ticketPost.y = UnityEngine.Random.Range( ScreenHelper.minY + TICKET_Y_SPAWN_OFFSET , halfApply - 0.5f );
			}
			else{
				ticketPost.y = UnityEngine.Random.Range( ScreenHelper.maxY - TICKET_Y_SPAWN_OFFSET , halfApply + 0.5f );
			}
			ticketGO.transform.position = ticketPost;
		}

	}


	static GameObject GetTokenGO(int tokenId){
		if( tokenId > _instance._tokenPerfabs.Length ){
			Debug.LogWarning("TokenManager:GetTokenGO - invalid tokenId=" + tokenId);
			return null;
		}
		return _instance._tokenPerfabs[ tokenId - 1];
	}

	public static int GetNumCoinsRewardFullToken(int rank){
		
		// The reward scales with the current world's difficulty; ranks 15, 25, 35, 45 and 55 use
		// their tier constant. Any other rank pays the rating times one, so rating 3 and rank 40
		// give 3 coins.
		int difficultyRating = ExpansionManager.curWorldInfo.difficultyRating; 

		switch(rank){
		case 15:
			return difficultyRating * Constants.COINS_REWARD_FULL_TOKEN_TIER_1;
		case 25:
			return difficultyRating * Constants.COINS_REWARD_FULL_TOKEN_TIER_2;
		case 35:
			return difficultyRating * Constants.COINS_REWARD_FULL_TOKEN_TIER_3;
		case 45:
			return difficultyRating * Constants.COINS_REWARD_FULL_TOKEN_TIER_4;
		case 55:
			return difficultyRating * Constants.COINS_REWARD_FULL_TOKEN_TIER_5;
		default:
			//Handle values that don't match any of the above cases
			break;
		}

		return difficultyRating*1;
	}

	public static void GenerateGainCoinPopUp( int amount = 1 ){
		if( _instance == null ){
			Debug.LogError("ToKenManager:GenerateGainCoinPopUp - _instance is NULL!");
		}
		GameObject gainCoinPopUpGO = Instantiate( _instance._gainCoinPopUpPrefab );
		CoinPopUp coinPopUp = gainCoinPopUpGO.GetComponent<CoinPopUp>();
		if( coinPopUp != null ){
			coinPopUp.SetAmount(amount);
		}

		// add coins
		MoneyManager.AddCoins(amount, true);

		// The coins are added either way; the online game manager is told only when it exists.
		if( QuickOnlineGameManager.instance != null ){
			QuickOnlineGameManager.instance.UpdateCoinsGained(amount);
		}
		else{
			Debug.LogError("TokenManager:GenerateGainCoinPopUp - QuickOnlineGameManager.instance is NULL.");
		}
			
	}


	public static void CollectTicket(Transform ticketTF){

		Ticket ticket = ticketTF.GetComponent<Ticket>();

		if( ticket == null ) return;

		// The token is counted before the ticket's own collect step runs.
		EarnToken(ticket.id);
		AudioManager.PlayRewardCollect();
		ticket.Collect();
	}


	public static void EarnToken( int tokenId ){
		foreach( TokenItem token in _tokens ){			
			
			if( token.id != tokenId ) continue;

			int numOwnedBefore = token.numOwned;

			// cancel because token full
			if( token.rank > 0 ){
				FlyerItemGroup flyerGroup = FlyerDatabase.GetFlyerItemGroupByRank( token.rank );
				if( token.numOwned + flyerGroup.ownedCount >= flyerGroup.memberCount ){
					return;
				}
			}

			token.EarnToken();

			// new item refresh
			UIMainMenuButtons.ToggleShopNew(true);

			return ;
		}
	}

	public static TokenItem GetTokenItem( int id ){
		foreach( TokenItem token in _tokens ){
			if( token.id == id ){
				return token;
			}
		}
		return null;
	}

	public static TokenItem GetTokenItemByRank( int rank ){
		if( _tokensDictByRank.ContainsKey( rank ) ){
			return _tokensDictByRank[rank];
		}
		return null;
	}

	public static int GetTokenAmount( int rank ){
		if( _tokensDictByRank.ContainsKey( rank ) ){
			return _tokensDictByRank[rank].numOwned;
		}
		// -1 marks an unknown rank, as distinct from owning zero.
		return -1;
	}

	public static string GetIAPProductId( int rank ){
		if( _tokensDictByRank.ContainsKey( rank ) ){
			return _tokensDictByRank[rank].productId;
		}
		return string.Empty;
	}

	/// <summary>
	/// An unknown rank gives an empty string without querying billing.
	/// </summary>
	public static string GetIAPPriceString( int rank ){
		if( _tokensDictByRank.ContainsKey( rank ) ){
			return BillingManager.GetProductPriceString( GetIAPProductId(rank) );
		}
		return string.Empty;
	}

  public static bool SpendToken(int rank)
  {
    // An unknown rank returns false and leaves the used counter unchanged.
    if( _tokensDictByRank.ContainsKey( rank ) )
    {
      // The used counter grows only when a token was spent.
      bool hasToken = _tokensDictByRank[rank].SpendToken (1);

      // mark token used
      if (hasToken) numTokensUsed++;

      return hasToken;
    }
    return false;
  }
}
