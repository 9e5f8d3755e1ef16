using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The claw machine's prize stock (a limited edition ship, survival tickets, coins), kept in PlayerPrefs
/// with the time of the next reset, and generated as the prize objects under this one (top of the pile
/// first) while the machine is shown. New prizes load when the reset time comes or the player pays to
/// restock, and the next reset is RESET_HOURS later.
/// </summary>
public class ClawRewardManager : MonoBehaviour
{
	const string PREF_RESET_TIME = "ClawPrizesResetTime";
	const string PREF_HAS_NEW_PRIZES = "ClawHasNewPrizes";
	const string PREF_PRIZES = "ClawPrizes";
	const string SHIP = "ship", TICKET = "ticket", COINS = "coins";
	const int RESET_HOURS = 6;
	const int NUM_PRIZES = 6;
	const int NUM_TICKET_PRIZES = 2;

	static ClawRewardManager _instance;

	GameObject[] _prizeGOs;
	Vector3[] _prizePositions;

	/// <summary>
	/// True while new prizes are being loaded; the machine ignores play, restock and leave then.
	/// </summary>
	public static bool isRefillingPrizes { get; private set; }

	/// <summary>
	/// Zero or less once the reset time has passed, and before prizes were ever loaded.
	/// </summary>
	public static int secondsToReset
	{
		get
		{
			string resetTicks = PlayerPrefs.GetString(PREF_RESET_TIME);
			if (resetTicks.Length == 0)
			{
				return 0;
			}
			return (int)(new DateTime(long.Parse(resetTicks)) - UnbiasedTime.Instance.Now()).TotalSeconds;
		}
	}

	/// <summary>
	/// True while a reset is due, so prizes the player has not seen wait in the machine, or when
	/// set; showing the machine sets it false.
	/// </summary>
	public static bool hasNewPrizes
	{
		get { return secondsToReset <= 0 || PlayerPrefs.GetInt(PREF_HAS_NEW_PRIZES) == 1; }
		set { PlayerPrefs.SetInt(PREF_HAS_NEW_PRIZES, value ? 1 : 0); }
	}

	/// <summary>
	/// One entry per prize object, "kind:value", empty once won.
	/// </summary>
	static string[] prizes
	{
		get
		{
			string[] saved = PlayerPrefs.GetString(PREF_PRIZES).Split(',');
			return saved.Length == NUM_PRIZES ? saved : new string[NUM_PRIZES];
		}
		set { PlayerPrefs.SetString(PREF_PRIZES, string.Join(",", value)); }
	}

	void Awake()
	{
		_instance = this;
		_prizeGOs = new GameObject[NUM_PRIZES];
		_prizePositions = new Vector3[NUM_PRIZES];
		for (int i = 0; i < NUM_PRIZES; i++)
		{
			_prizeGOs[i] = transform.GetChild(i).gameObject;
			_prizePositions[i] = _prizeGOs[i].transform.localPosition;
		}
	}

	void OnEnable()
	{
		GeneratePrizes();
	}

	public static void DoLoadNewPrizes()
	{
		isRefillingPrizes = true;

		var stock = new List<string>();
		FlyerItemGroup clawGroup = FlyerDatabase.GetRandomClawGroup();
		if (clawGroup != null && clawGroup.members.Exists(item => !item.isOwned) &&
		    UnityEngine.Random.value < Constants.CLAW_GAME_LIMITED_EDITION_CHANCE)
		{
			stock.Add(SHIP + ":" + clawGroup.GetRandomUnownedItem().id);
		}
		for (int i = 0; i < NUM_TICKET_PRIZES; i++)
		{
			stock.Add(TICKET + ":" + DrawTicketRank());
		}
		while (stock.Count < NUM_PRIZES)
		{
			stock.Add(COINS + ":" + Constants.CLAW_GAME_DEFAULT_COIN_PRIZE);
		}
		prizes = stock.OrderBy(prize => UnityEngine.Random.value).ToArray();
		PlayerPrefs.SetString(PREF_RESET_TIME, UnbiasedTime.Instance.Now().AddHours(RESET_HOURS).Ticks.ToString());

		// The new prizes drop into the machine on the next frame; a hidden machine generates them when shown.
		if (_instance != null && _instance.isActiveAndEnabled)
		{
			_instance.StartCoroutine(_instance.DropNewPrizes());
		}
	}

	IEnumerator DropNewPrizes()
	{
		yield return null;
		GeneratePrizes();
	}

	/// <summary>
	/// A survival ticket's rank, drawn by the rank groups' draw chances.
	/// </summary>
	static int DrawTicketRank()
	{
		List<FlyerItemGroup> groups = FlyerDatabase.GetAllRankFlyerItemGroups();
		int draw = UnityEngine.Random.Range(0, groups.Sum(group => group.drawChance));
		foreach (FlyerItemGroup group in groups)
		{
			draw -= group.drawChance;
			if (draw < 0)
			{
				return group.rank;
			}
		}
		return groups[0].rank;
	}

	void GeneratePrizes()
	{
		ShowPrizes();
		isRefillingPrizes = false;
		UIClawMachine.SetButtonsToReady();
	}

	/// <summary>
	/// Lays the prizes still in stock back on the pile; a won prize's object stays hidden. Tickets and
	/// ships carry the "Ticket" tag the claw's grip odds look for.
	/// </summary>
	void ShowPrizes()
	{
		string[] stock = prizes;
		for (int i = 0; i < _prizeGOs.Length; i++)
		{
			GameObject prizeGO = _prizeGOs[i];
			prizeGO.transform.SetParent(transform, false);
			prizeGO.transform.localPosition = _prizePositions[i];
			prizeGO.SetActive(!string.IsNullOrEmpty(stock[i]));
			if (!prizeGO.activeSelf)
			{
				continue;
			}
			string[] prize = stock[i].Split(':');
			int value = int.Parse(prize[1]);
			prizeGO.tag = prize[0] == COINS ? "Untagged" : "Ticket";
			prizeGO.GetComponent<UILabel>().text =
				prize[0] == SHIP ? FlyerDatabase.GetItem(value).localizedName :
				prize[0] == TICKET ? StringHelper.Localize("{0} seconds", value) : value + "G";
		}
	}

	/// <summary>
	/// Gives the prize of a prize object that came out of the machine and takes it out of the stock. A
	/// ship already owned, or a ticket whose rank is full, pays the default coin prize instead.
	/// </summary>
	public static void ClaimPrize(GameObject prizeGO)
	{
		string[] stock = prizes;
		int index = Array.IndexOf(_instance._prizeGOs, prizeGO);
		string[] prize = stock[index].Split(':');
		stock[index] = string.Empty;
		prizes = stock;
		_instance.ShowPrizes();

		int value = int.Parse(prize[1]);
		if (prize[0] == SHIP && !FlyerDatabase.GetItem(value).isOwned)
		{
			FlyerItem item = FlyerDatabase.GetItem(value);
			FlyerManager.UnlockFlyer(item);
			UIMessageBox.ShowRewardBox(StringHelper.Localize("Limited Edition"), item.localizedName, item.sprite, true,
			                           null, () => FlyerManager.SetFlyer(item, true));
			return;
		}
		if (prize[0] == TICKET)
		{
			TokenItem token = TokenManager.GetTokenItemByRank(value);
			int numOwned = token.numOwned;
			TokenManager.EarnToken(token.id);
			if (token.numOwned > numOwned)
			{
				UIMessageBox.ShowRewardBox(StringHelper.Localize("Survival Ticket"), StringHelper.Localize("{0} seconds", value), null);
				return;
			}
		}
		int coins = prize[0] == COINS ? value : Constants.CLAW_GAME_DEFAULT_COIN_PRIZE;
		MoneyManager.AddCoins(coins);
		GameAnalytics.CoinsClawMachineBonus(coins);
		UIMessageBox.ShowRewardBox(StringHelper.Localize("Coins"), coins + "G", null);
	}
}
