/*
 * Syncs rotation over a legacy NetworkView: the owner sends its rotation, while other copies
 * record the time since the previous packet and, in Update, lerp from where they were toward the
 * received rotation over that interval, keeping local position at zero.
 */
using UnityEngine;

public class RotationSyn : MonoBehaviour {

    private float lastSynchronizationTime;
    private float syncDelay;
    private float syncTime;
    private Quaternion syncStartRotation = Quaternion.identity;
    private Quaternion syncEndRotation = Quaternion.identity;

    protected virtual void Start() {
    }

    protected void Update() {
        if (!GetComponent<NetworkView>().isMine) {
            SyncedMovement();
            transform.localPosition = Vector3.zero;
        }
    }

    protected void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
        Quaternion rotation = Quaternion.identity;

        if (stream.isWriting) {
            rotation = transform.rotation;

            stream.Serialize(ref rotation);
        } else {
            stream.Serialize(ref rotation);

            syncTime = 0f;
            // Blending over the last packet interval means each rotation finishes about when the
            // next packet arrives.
            syncDelay = Time.time - lastSynchronizationTime;
            lastSynchronizationTime = Time.time;

            syncStartRotation = transform.rotation;
            syncEndRotation = rotation;
        }
    }

    protected void SyncedMovement() {
        syncTime += Time.deltaTime;

        // Lerp clamps t at 1, so once the interval has passed the rotation holds at the received
        // value.
        transform.rotation = Quaternion.Lerp(syncStartRotation, syncEndRotation, syncTime / syncDelay);
    }

    public virtual void Reset() {
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;

        syncStartRotation = Quaternion.identity;
        syncEndRotation = Quaternion.identity;
    }
}
