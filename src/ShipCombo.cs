/*
 * Drives the combo parts found under a ship. Awake collects every ComboPart child, including
 * inactive ones, and the other methods pass calls out to that array. SetPlayerShooter has to come
 * before EnableCombo, because EnableCombo reads the shooter's canActivateCombo flag and also hands
 * the shooter to child RocketMaker and BodyPartController components. OnChangeState switches parts
 * on only in the Gaming state and off in every other state.
 */
using UnityEngine;

public class ShipCombo : MonoBehaviour {

    [SerializeField]
    private bool isDebug = false;

    [SerializeField] 
    private KeyCode debugKeyEnableCombos = KeyCode.A;

    private MSOnlinePlane _playerShooter;
	public MSOnlinePlane playerShooter
	{ 
		get 
		{ 
			return _playerShooter;
		}
		private set
		{
			_playerShooter = value;
		}
	}

	public void SetPlayerShooter( MSOnlinePlane player )
	{
		playerShooter = player;
		for (int i = 0; i < parts.Length; i++) 
		{
			parts[i].SetPlayerShooter( player );
		}
	}

    /// <summary>
    /// Replaced in Awake by the full set of ComboPart children.
    /// </summary>
    private ComboPart[] parts = new ComboPart[1];
	
	void Awake () 
	{
		// Passing true includes inactive children, so parts under disabled objects still receive
		// shooter and enable calls.
		parts = GetComponentsInChildren<ComboPart>( true );
	}
	
	void Update () 
	{
        if (isDebug && Input.GetKeyUp(debugKeyEnableCombos))
        {
            EnableCombo();
        }
	}

	private void EnableCombo()
	{
		if( parts == null )
		{
			return;
		}

		// Parts are enabled only when the shooter allows it, but rocket makers and body parts
		// below get the shooter in either case.
		if ( playerShooter.canActivateCombo )
		{
			for (int i = 0; i < parts.Length; i++) 
			{
				parts[i].EnableCombo();
			}
		}

        // Searched on each call without the inactive flag, so only active RocketMaker children are
        // reached.
        RocketMaker[] rocketMakers = GetComponentsInChildren<RocketMaker>();
        foreach(RocketMaker rm in rocketMakers)
        {
           rm.shooterPlayer = playerShooter;
        }

        BodyPartController[] bpc = GetComponentsInChildren<BodyPartController>();
        foreach (BodyPartController bp in bpc)
        {
           bp.shooterPlayer = playerShooter;
        }
	}

	/// <summary>
	/// Unlike EnableCombo, skips the canActivateCombo check and assigns no shooter.
	/// </summary>
	public void RobotEnableCombo()
	{
		if( parts == null )
		{
			return;
		}
		
		for (int i = 0; i < parts.Length; i++) 
		{
			parts[i].EnableCombo();
		}
	}

    public void EnableComboDisplay()
    {
        if (parts == null)
        {
            return;
        }

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].EnableCombo();
        }

        // After enabling the parts, each active RocketMaker is disabled, which EnableCombo does
        // not do.
        RocketMaker[] rocketMakers = GetComponentsInChildren<RocketMaker>();
        foreach (RocketMaker rm in rocketMakers)
        {
            rm.enabled = false;
        }
    }

    private void DisableCombo()
	{
		if( parts == null )
		{
			return;
		}
		
		for (int i = 0; i < parts.Length; i++) 
		{
			parts[i].DisableCombo();
		}
	}
	
	public void OnSetShipSkin()
	{
		EnableCombo();
	}
	
	public void OnChangeState ( MSOnlinePlane.PlaneStats state )
	{
		switch ( state )
		{
			case MSOnlinePlane.PlaneStats.Gaming:
				EnableCombo();
			break;
			
			case MSOnlinePlane.PlaneStats.Died:
				DisableCombo();
				break;
			
			default:
				DisableCombo();
				break;
		};	
	}
	
}
