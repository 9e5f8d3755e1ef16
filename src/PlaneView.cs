/*
 * Keeps a plane's visible ship in step with its MSOnlinePlane model through the model's two
 * events. InitDispatcher rebuilds the skin, and ChangeStateDispatcher switches the skin for the
 * Died, Hide and Gaming states. Awake subscribes and OnDestroy unsubscribes, so the model stops
 * calling a destroyed view. After each state change the skin's ShipCombo is told the new state,
 * unless the handler has already returned early because there is no skin.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The ship skin of a player's plane: made from the plane's flyer on Init, faded and exploded on
/// death, shown again when the plane plays; its combo parts fire for this plane.
/// </summary>
public class PlaneView : MonoBehaviour
{
	[SerializeField]
	private MSOnlinePlane myPlaneModel;

	private GameObject _shipSkinGO;
	private SpaceShip _mySS;
	private ShipCombo _shipCombo;

	public bool isDebugMode = false;

	void Awake()
	{
		// myPlaneModel must be set in the Inspector; if it is null, subscribing here throws.
		myPlaneModel.InitDispatcher += SetShipSkin;
		myPlaneModel.ChangeStateDispatcher += ChangeInSwitchState;
	}

	void OnDestroy()
	{
		myPlaneModel.InitDispatcher -= SetShipSkin;
		myPlaneModel.ChangeStateDispatcher -= ChangeInSwitchState;
	}

	public void SetShipSkin(object obj, System.EventArgs e)
	{
		if (_shipSkinGO != null)
		{
			Destroy(_shipSkinGO);
		}

		_shipSkinGO = FlyerManager.InstantiateFlyer(myPlaneModel.flyerItem);
		// Setting parent this way keeps the world position, so the local position is reset next to
		// centre the skin on the plane.
		_shipSkinGO.transform.parent = transform;
		_shipSkinGO.transform.localPosition = Vector3.zero;

		_mySS = _shipSkinGO.GetComponent<SpaceShip>();
		if (_mySS != null)
		{
			_mySS.SetExplosion();
		}

		_shipCombo = _shipSkinGO.GetComponent<ShipCombo>();
		if (_shipCombo != null)
		{
			_shipCombo.SetPlayerShooter(myPlaneModel);
		}

		// A plane hidden by the Hide state becomes visible again once it gets a new skin.
		this.gameObject.SetActive(true);
	}

	public void ChangeInSwitchState(object obj, System.EventArgs e)
	{
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Died)
		{
			if (isDebugMode) Debug.Log("PlaneView:ChangeInSwitchState(Died)");

			// The object is shown first because a coroutine cannot start on an inactive object.
			if (gameObject.activeSelf == false)
			{
				this.gameObject.SetActive(true);
			}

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

			// Passing true includes inactive renderers, so every sprite is made opaque again,
			// while DieCoroutine fades only the active ones.
			foreach (SpriteRenderer sprite in _shipSkinGO.GetComponentsInChildren<SpriteRenderer>(true))
			{
				Color temp = sprite.color;
				temp.a = 1f;
				sprite.color = temp;
			}
		}

		if (_shipCombo != null)
		{
			_shipCombo.OnChangeState(myPlaneModel.myStats);
		}
	}

	public IEnumerator DieCoroutine()
	{
		// If the view is deactivated during this wait, the coroutine stops and the skin is neither
		// faded nor exploded.
		yield return new WaitForSeconds(0.08f);

		foreach (SpriteRenderer sprite in _shipSkinGO.GetComponentsInChildren<SpriteRenderer>())
		{
			Color temp = sprite.color;
			temp.a = 0f;
			sprite.color = temp;
		}

		if (_mySS != null)
		{
			_mySS.PlayPerm();
			_mySS.PlayExpolosion();
			_mySS.PlayDyingSound();
		}
	}
}
