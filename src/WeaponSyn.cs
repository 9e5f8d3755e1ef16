/*
 * Extends RotationSyn for a plane's weapon. Remote copies drop gravity and their hinge and become
 * kinematic, so only synced rotation moves them. Any state event that finds the plane Gaming
 * resets velocity, rotation and position.
 */
using UnityEngine;

public class WeaponSyn : RotationSyn {
    public MSOnlinePlane myPlaneModel;

    /// <summary>
    /// Subscribes only when a plane model is assigned; OnDestroy makes the same check before
    /// unsubscribing.
    /// </summary>
    protected void Awake() {
        if (myPlaneModel != null) {
            myPlaneModel.ChangeStateDispatcher += ChangeInSwitchState;
        }
    }

    protected override void Start() {
        base.Start();

        if (!GetComponent<NetworkView>().isMine) {
            GetComponent<Rigidbody2D>().gravityScale = 0;
            Destroy(GetComponent<HingeJoint2D>());
            GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    protected void OnDestroy() {
        if (myPlaneModel != null) {
            myPlaneModel.ChangeStateDispatcher -= ChangeInSwitchState;
        }
    }

    public override void Reset() {
        // Velocity is cleared before the base class resets rotation and position.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        base.Reset();
    }

    public void ChangeInSwitchState(object obj, System.EventArgs e) {
        // The reset runs only when the plane returns to Gaming.
        if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming) {
            Reset();
        }
    }
}
