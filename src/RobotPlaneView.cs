/*
 * Renders a robot plane from its model: the init event builds a ship skin under this object, and
 * each state-change event shows, hides or fades that skin. Both handlers are hooked in Awake and
 * unhooked in OnDestroy, so the model must be assigned before Awake runs.
 */
using UnityEngine;
using System.Collections;

public class RobotPlaneView : MonoBehaviour
{
	[SerializeField]
	private RobotPlane myPlaneModel;

	private GameObject _shipSkinGO;
	private SpaceShip _mySS;
	private ShipCombo _shipCombo;

	public bool isDebugMode = false;

	void Awake()
	{
		myPlaneModel.InitDispatcher += SetShipSkin;
		myPlaneModel.ChangeStateDispatcher += ChangeInSwitchState;
	}

	void OnDestroy()
	{
		myPlaneModel.InitDispatcher -= SetShipSkin;
		myPlaneModel.ChangeStateDispatcher -= ChangeInSwitchState;
	}

	/// <summary>
	/// Any previous skin is destroyed first so repeated init events leave one skin, placed at this
	/// object's origin.
	/// </summary>
	public void SetShipSkin(object obj, System.EventArgs e)
	{
		if (_shipSkinGO != null)
		{
			Destroy(_shipSkinGO);
		}
		
		_shipSkinGO = FlyerManager.InstantiateFlyer(myPlaneModel.myFlyer);		 
		_shipSkinGO.transform.parent = transform;	
		_shipSkinGO.transform.localPosition = Vector3.zero;

		_mySS = _shipSkinGO.GetComponent<SpaceShip>();
		if (_mySS != null)
		{
			_mySS.SetExplosion();
		}

		// The combo is looked up and enabled only for high-level robots.
		if (myPlaneModel.isHighLevelRobot)
		{
			_shipCombo = _shipSkinGO.GetComponent<ShipCombo>();
			if (_shipCombo != null)
			{
				_shipCombo.RobotEnableCombo();
			}
		}

		this.gameObject.SetActive(true);
	}

	public void ChangeInSwitchState(object obj, System.EventArgs e)
	{			
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Died)
		{		
			if (isDebugMode) Debug.Log("PlaneView:ChangeInSwitchState(Died)");

			if (gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}

			// With no skin there is nothing to fade, so this returns before the combo is notified.
			if (_shipSkinGO == null) return;

			StartCoroutine(DieCoroutine());
		}
		
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Hide)
		{
			if (isDebugMode) Debug.Log("PlaneView:ChangeInSwitchState(Hide)");

			if (gameObject.activeSelf == true)
			{
				this.gameObject.SetActive(false);
			}
		}
		
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming)
		{			
			if (isDebugMode) Debug.Log("PlaneView:ChangeInSwitchState(Gaming)");
			if (gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}

			if (_shipSkinGO == null) return;

			SpriteRenderer[] spriteRenderArray;
			// Passing true includes inactive sprites, so every sprite the death fade touched is
			// made opaque again.
			spriteRenderArray = _shipSkinGO.GetComponentsInChildren<SpriteRenderer>(true);
			foreach (SpriteRenderer sprite in spriteRenderArray)
			{
				Color temp = sprite.color;
				temp.a = 1f;
				sprite.color = temp;
			}
		} 

		// Reached for any state that did not return early above.
		if (_shipCombo != null)
		{
			_shipCombo.OnChangeState(myPlaneModel.myStats);
		}
	}

	/// <summary>
	/// Waits 0.08 s, then makes the skin's active sprites transparent and plays the ship's death
	/// effects. Unity stops it if this object is deactivated during the wait, for example by a Hide
	/// state.
	/// </summary>
	public IEnumerator DieCoroutine()
	{
		yield return new WaitForSeconds(0.08f);

		SpriteRenderer[] spriteRenderArray;
		spriteRenderArray = _shipSkinGO.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in spriteRenderArray)
		{
			Color temp = sprite.color;
			temp.a = 0f;
			sprite.color = temp;
		}

		if (_mySS != null )
		{
			_mySS.PlayPerm();
			_mySS.PlayExpolosion();
			_mySS.PlayDyingSound();
		}
	}
}
