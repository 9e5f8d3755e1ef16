/*
 * Parses combo recipes into requirement objects and checks them against saved progress. A
 * ShipComboData splits its data string on "=" into a requirement expression and a float result ID.
 * ComboReqirement splits the expression on "+", keeping integer terms as required plane IDs and
 * holding other terms as strings. Those strings become references to other combos' requirements
 * only through CreatePreRequirements, once the FlyerItem database exists, by lookup in
 * "plane.combo" form. isRedeemable then needs every required plane owned and every prerequisite
 * combo unlocked, and unlock state lives in a saved int list of flyer item IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboReqirement
{
	public List< int > reqiredIDs = new List < int > ();
	public ShipComboData belongToCombo;
	public List < ComboReqirement > preReqirements;
	private List < string > preRequirementStrings;

	/// <summary>
	/// For terms "3", "5" and "7.1", reqiredIDs becomes [3, 5] and "7.1" is kept for later
	/// resolution, because int.TryParse rejects the decimal point.
	/// </summary>
	public ComboReqirement ( ShipComboData comboData, string expression )
	{
		belongToCombo = comboData;
		string[] reqirements = StringHelper.GetStringArrayBy( expression, "+" );

		int intValue = 0;
		bool isParseSuccessfully = false;
		for ( int i = 0; i < reqirements.Length; i++ )
		{
			isParseSuccessfully = int.TryParse( reqirements[i], out intValue );
			if ( isParseSuccessfully )
			{
				reqiredIDs.Add ( intValue );
			}
			else
			{
				if ( preRequirementStrings == null )
				{
					preRequirementStrings = new List<string>();
				}
				preRequirementStrings.Add ( reqirements[i] );
			}
		}
	}

	/// <summary>
	/// Resolves the referenced combo's own prerequisites before adding its requirement, and drops
	/// terms that resolve to nothing. Clearing and nulling the list afterward makes any later call
	/// return at once.
	/// </summary>
	public void CreatePreRequirements()
	{
		if ( preRequirementStrings == null )
		{
			return;
		}

		for (int i = 0; i < preRequirementStrings.Count; i++) 
		{
			// Created as soon as any term exists, so it can stay empty when no term resolves.
			if ( preReqirements == null )
			{
				preReqirements = new List<ComboReqirement>();
			}
			ShipComboData comboData = ShipComboData.GetComboDataByResultIDString( preRequirementStrings[i] );

			if ( comboData != null && comboData.requirement != null )
			{
				comboData.requirement.CreatePreRequirements();
				preReqirements.Add( comboData.requirement );
			}
		}
		preRequirementStrings.Clear();
		preRequirementStrings = null;
	}
}

public class ShipComboData
{
	public const string GAME_SAVE_UNLOCKED_SHIP_COMBOS = "unlockedShipCombos";

	private ComboReqirement _requirement;
	public ComboReqirement requirement
	{
		get
		{
			return _requirement;
		}
	}
	
	private FlyerItem _flyerItem;
	public FlyerItem flyerItem
	{
		get
		{
			return _flyerItem;
		}
	}

    private float _resultID;
	public float resultID
	{
		get
		{
			return _resultID;
		}
	}

	private int _cost;
	public int cost
	{
		get
		{
			return _cost;
		}
	}

	/// <summary>
	/// For data "3+5=12.1", the requirement is built from "3+5" and resultID becomes 12.1; with no
	/// "=" or an unparsable number, resultID stays 0 and an error is logged.
	/// </summary>
	public ShipComboData ( string data, string dataCost, FlyerItem item )
	{
		// Make root requirement
		string[] parts = StringHelper.GetStringArrayBy( data, "=" );
		_requirement = new ComboReqirement ( this, parts[0] );

        bool isSuccessful = false;
        float resultID = 0;
        isSuccessful = parts.Length > 1 && float.TryParse(parts[1], out resultID);
        if(isSuccessful)
        {
            _resultID = resultID;
        }
        else
        {
            Debug.LogError("ShipComboData:ShipComboData - Corrupted data: " + data);
        }
		
		_flyerItem = item;


		// On an unparsable cost, TryParse leaves _cost at 0.
		int.TryParse( dataCost, out _cost );
	}

	public bool isUnlocked
	{
		get
		{
			if ( _flyerItem == null )
			{
				return false;
			}
			else
			{
				// Unlock state is keyed by the flyer item's id, not by resultID.
				return GameSaveManager.GetIntList( GAME_SAVE_UNLOCKED_SHIP_COMBOS ).Contains( _flyerItem.id );
			}
		}
	}

    public bool isRedeemable
    {
        get
        {
            // A missing or unowned required plane returns false at once; a locked prerequisite
            // sets false but the loop keeps going, with the same result.
            bool  ret = true;
            if (requirement == null)
            {
                ret = false;
            }
            else
            {
                if (requirement != null)
                {
                    List<int> reqiredIDs = requirement.reqiredIDs;
                    for (int i = 0; i < reqiredIDs.Count; i++)
                    {
                        FlyerItem plane = FlyerDatabase.GetItem(reqiredIDs[i]);
                        if (plane == null || !plane.isOwned)
                        {
                            return false;
                        }
                    }

                    if (requirement.preReqirements != null)
                    {
                        for (int i = 0; i < requirement.preReqirements.Count; i++)
                        {
                            if(!requirement.preReqirements[i].belongToCombo.isUnlocked)
                            {
                                ret = false;
                            }
                        }
                    }
                }
            }
            return ret;
        }
    }

	public void Unlock()
	{
		GameSaveManager.AddIntList( GAME_SAVE_UNLOCKED_SHIP_COMBOS, _flyerItem.id );
	}

	/// <summary>
	/// "12.1" gives plane 12 and combo 1 and returns that plane's combo; any combo number other
	/// than 1 is logged as out of range. Every failure path logs and returns null.
	/// </summary>
	public static ShipComboData GetComboDataByResultIDString( string resultIDString )
	{
		ShipComboData comboData = null;
		if ( !string.IsNullOrEmpty( resultIDString ) )
		{
			string[] results = StringHelper.GetStringArrayBy( resultIDString, "." ); 
			if ( results.Length == 2 )
			{ 
				int planeID = 0;
				int comboID = 0;
				bool isParseSuccessfully = false;
				isParseSuccessfully = int.TryParse( results[0], out planeID );
				if ( isParseSuccessfully )
				{
					FlyerItem planeItem = FlyerDatabase.GetItem( planeID );
					isParseSuccessfully = int.TryParse( results[1], out comboID );
					if ( planeItem != null && isParseSuccessfully )
					{
						if ( comboID == 1 )
						{
							return planeItem.combo;
						}
						else
						{
							Debug.LogError ( "ShipComboData:GetComboDataByResultIDString() - Given combo id(" + results[1] + ") is out of range.");
						}
					}
					else
					{
						Debug.LogError ( "ShipComboData:GetComboDataByResultIDString() - Can't get plane item or given combo id(" + results[1] + ") is not a int");
					}
				}
				else
				{
					Debug.LogError ( "ShipComboData:GetComboDataByResultIDString() - Given plane id(" + results[0] + ") is not a int.");
				}
			}
			else
			{
                Debug.LogError ( "ShipComboData:GetComboDataByResultIDString() - Given id string is not a float. It contains multiple '.' ");
            }
		}
		else
		{
			Debug.LogError ( "ShipComboData:GetComboDataByResultIDString() - Given id string is null or empty.");
		}
		
		return comboData;

	}
	
	public void CreatePreRequirements()
	{
        // Lookups inside requirement resolution go through FlyerDatabase, so resolution waits
        // until it exists.
        if (DatabaseManager.GetDatabase<FlyerItem>() == null)
        {
            Debug.LogError(GetType() + ":CreatePreRequirements - Can't create pre-requirements until FlyerDatabase has been created.");
            return;
        }

		if ( requirement != null )
		{
			requirement.CreatePreRequirements();
		}
	}

}
