/*
 * On the owning copy, turns the object about z to face the cursor while the left mouse button is
 * held.
 */
using UnityEngine;

public class SoulWeaponController : MonoBehaviour {
    private void Update() {
        if (GetComponent<NetworkView>().isMine) {
            DoRotation();
        }
    }

    public void DoRotation() {
        if (Input.GetMouseButton(0)) {
            Vector3 difference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            difference.Normalize();

            float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            // Subtracting 90 aims the local up axis, so a cursor straight right gives -90.
            transform.rotation = Quaternion.Euler(0f, 0f, rotationZ - 90);
        }
    }
}
