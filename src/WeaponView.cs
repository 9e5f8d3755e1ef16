/*
 * Attaches a plane's weapon and manages it through three MSOnlinePlane events. On init it loads
 * the weapon prefab that the weapon database names for the plane's weaponID, parents it at zero
 * offset with unit scale, and links every Collider2D in this object and its children to the plane
 * through a PVPKillerNotifier. Weapon-state events show or hide the weapon, and plane-state events
 * switch the rigidbody's kinematic flag.
 */
using UnityEngine;

public class WeaponView : MonoBehaviour {
    [SerializeField] private MSOnlinePlane myPlaneModel;

    private GameObject weaponGO;
    [SerializeField] private Rigidbody2D myRigidbody2D;

    public bool isDebugMode;

    private void Awake() {
        myPlaneModel.InitDispatcher += SetWeapon;
        myPlaneModel.ChangeWeaponStateDispatcher += ChangeInWeaponState;
        myPlaneModel.ChangeStateDispatcher += ChangeInSwitchState;
    }

    private void OnDestroy() {
        myPlaneModel.InitDispatcher -= SetWeapon;
        myPlaneModel.ChangeWeaponStateDispatcher -= ChangeInWeaponState;
        myPlaneModel.ChangeStateDispatcher -= ChangeInSwitchState;
    }

    public void SetWeapon(object obj, System.EventArgs e) {
        weaponGO = Instantiate(Resources.Load(WeaponDatabase.GetItem(myPlaneModel.weaponID).prefabPath, typeof(GameObject))) as GameObject;
        weaponGO.transform.SetParent(transform);
        weaponGO.transform.localScale = Vector3.one;
        weaponGO.transform.localPosition = Vector3.zero;

        // The search runs after parenting so the new weapon's colliders are included; existing
        // notifiers are reused rather than added twice.
        Collider2D[] myColliderList = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D oneCollider in myColliderList) {
            PVPKillerNotifier killerNotifier = oneCollider.gameObject.GetComponent<PVPKillerNotifier>();
            if (killerNotifier == null) {
                killerNotifier = oneCollider.gameObject.AddComponent<PVPKillerNotifier>();
            }
            killerNotifier.killerPlane = myPlaneModel;
        }
    }

    public void ChangeInWeaponState(object obj, System.EventArgs e) {
        // The weapon is shown again only when it is Show while the plane is Gaming. Hide conceals
        // it, and other states leave it unchanged.
        if (myPlaneModel.myWeaponState == MSOnlinePlane.WeaponState.Show && myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming) {
            // weaponGO is null until the first init event, so weapon-state events before it change
            // nothing.
            if (weaponGO != null)
                weaponGO.SetActive(true);
        }
        if (myPlaneModel.myWeaponState == MSOnlinePlane.WeaponState.Hide) {
            if (weaponGO != null)
                weaponGO.SetActive(false);
        }
    }

    public void ChangeInSwitchState(object obj, System.EventArgs e) {
        if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Died) {
            // The body is kinematic while dead so physics stops moving it, and dynamic again on
            // Gaming.
            myRigidbody2D.isKinematic = true;
        }
        if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming) {
            myRigidbody2D.isKinematic = false;
        }
    }
}
