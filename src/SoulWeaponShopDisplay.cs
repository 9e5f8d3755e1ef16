/*
 * Shows one soul weapon under the most recently awakened instance. DisplaySoulWeapon first clears
 * that instance's children and the ObjectsGenerator screen, then builds a soul for the level and
 * centres it as a child. Both static calls return at once if no instance exists.
 */
using UnityEngine;

public class SoulWeaponShopDisplay : MonoBehaviour {
    public int level;

    public static SoulWeaponShopDisplay instance;

    private void Awake() {
        instance = this;
    }

    public static void DisplaySoulWeapon(int level) {
        if (instance == null) {
            return;
        }

        ClearDisplay();

        Transform screen = SoulManager.GenerateSoulTran(level, KillManager.totalKill);
        screen.SetParent(instance.transform);
        screen.localPosition = Vector3.zero;
    }

    public static void ClearDisplay() {
        if (instance == null) {
            return;
        }

        foreach (Transform screen in instance.transform) {
            Destroy(screen.gameObject);
        }
        ObjectsGenerator.ClearScreen();
    }

    /// <summary>
    /// Adds an inspector context menu entry that previews the level set in the field.
    /// </summary>
    [ContextMenu("DisplaySoulWeaponPre")]
    public void DisplaySoulWeaponPre() {
        DisplaySoulWeapon(level);
    }
}
