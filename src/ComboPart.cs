/*
 * Base for combo effects that a ship switches on and off, with a shooter reference that subclasses
 * use to tie effects to the owning plane.
 */
using UnityEngine;

public abstract class ComboPart : MonoBehaviour 
{
    [SerializeField]
    protected ComboLevel level = ComboLevel.Low;

	public MSOnlinePlane shooterPlayer;

	protected bool isComboEnabled = false;


    public abstract void EnableCombo();
	public abstract void DisableCombo();

	protected virtual void OnDestroy()
	{
	}

	public void SetPlayerShooter(MSOnlinePlane player){
		shooterPlayer = player;
	}
}
