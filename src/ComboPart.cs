using UnityEngine;

public abstract class ComboPart : MonoBehaviour 
{
    [SerializeField]
    protected ComboLevel level = ComboLevel.Low;

	public MSOnlinePlane shooterPlayer;

	protected bool akn = false;


    public abstract void EnableCombo();
	public abstract void DisableCombo();

	protected virtual void OnDestroy()
	{
	}

	public void SetPlayerShooter(MSOnlinePlane p){
		shooterPlayer = p;
	}
}
