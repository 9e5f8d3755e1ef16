/*
 * Drives a 2D hinge motor from the plane controller's movement track. Each
 * ChangeMoveTrackDispatcher event passes the current track to a MovementSensor, which calls back
 * ClockwiseAction, CounterClockwiseAction or StopMotorAction to change the motor speed.
 * Subscription happens in Awake but the sensor is created in Start, so events before Start are
 * ignored.
 */
using UnityEngine;

public class WeaponMotorRotationView : MonoBehaviour {
    [SerializeField] private MSOnlineController myPlaneMode;
    [SerializeField] private HingeJoint2D myHinge;

    private MovementSensor mySensor;

    private void Awake() {
        myPlaneMode.ChangeMoveTrackDispatcher += ChangeInTrackState;
    }

    private void Start() {
        mySensor = new MovementSensor(ClockwiseAction, CounterClockwiseAction, StopMotorAction);
    }

    private void OnDestroy() {
        myPlaneMode.ChangeMoveTrackDispatcher -= ChangeInTrackState;
    }

    public void ChangeInTrackState(object obj, System.EventArgs e) {
        if (mySensor == null)
            return;

        // Any track other than the four diagonal ones is reported as Other.
        switch (myPlaneMode.myMoveTrack) {
            case MovementSensor.MoveTrack.LeftDown:
                mySensor.EnterTrack(MovementSensor.MoveTrack.LeftDown);
                break;
            case MovementSensor.MoveTrack.LeftUp:
                mySensor.EnterTrack(MovementSensor.MoveTrack.LeftUp);
                break;
            case MovementSensor.MoveTrack.RightDown:
                mySensor.EnterTrack(MovementSensor.MoveTrack.RightDown);
                break;
            case MovementSensor.MoveTrack.RightUp:
                mySensor.EnterTrack(MovementSensor.MoveTrack.RightUp);
                break;
            default:
                mySensor.EnterTrack(MovementSensor.MoveTrack.Other);
                break;
        }
    }

    public void ClockwiseAction() {
        JointMotor2D motor = myHinge.motor;
        // From rest the speed jumps to 300; otherwise it gains 100, clamped to 0..900, so a motor
        // at -300 goes to 0, not -200.
        if (motor.motorSpeed == 0f) {
            motor.motorSpeed = 300;
        } else {
            motor.motorSpeed = Mathf.Clamp(motor.motorSpeed + 100, 0, 900);
        }
        // JointMotor2D is a struct, so the edited copy must be assigned back to take effect.
        myHinge.motor = motor;
        myHinge.useMotor = true;
    }

    public void CounterClockwiseAction() {
        JointMotor2D newMotor = myHinge.motor;
        // Mirrors ClockwiseAction: -300 from rest, then 100 more per call down to -900, and a
        // positive speed is clamped to 0.
        if (newMotor.motorSpeed == 0f) {
            newMotor.motorSpeed = -300;
        } else {
            newMotor.motorSpeed = Mathf.Clamp(newMotor.motorSpeed - 100, -900, 0);
        }
        myHinge.motor = newMotor;
        myHinge.useMotor = true;
    }

    public void StopMotorAction() {
        JointMotor2D newMotor = myHinge.motor;
        newMotor.motorSpeed = 0;
        myHinge.motor = newMotor;
        // With speed zeroed, the next turn call starts again from 300 or -300.
        myHinge.useMotor = false;
    }
}
