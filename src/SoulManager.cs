/*
 * Builds soul weapon objects and maps kill counts to soul levels. GenerateSoul loads a prefab
 * chosen by level, then tunes the RocketMaker on its root and direct children from
 * KillManager.totalKill through SetRocketMaker. SetRocketMaker picks fire rate and wait time by
 * the same kill thresholds that CurrentSoulLevel uses.
 */
using UnityEngine;

public class SoulManager : MonoBehaviour {
    private static readonly string SOUL_PREFAB_PATH = "Prefabs/Soul/";
    /// <summary>
    /// Ascending thresholds, where a count below entry i gives level i: 45 kills is not below 30
    /// but is below 60 (index 3), so level 3.
    /// </summary>
    public static readonly int[] SOUL_LEVEL_REQUIREMENT = new int[]{1, 7, 30, 60, 150, 500, 1000, 2500, 3000, 3000};
    /// <summary>
    /// Fire rate rises by one per level and stays at 5 from index 4 on.
    /// </summary>
    private static readonly int[] FIRERATE_LEVEL = new int[]{1, 2, 3, 4, 5, 5, 5, 5, 5, 5, 5};
    /// <summary>
    /// Wait time stays 1 through index 4, then falls by 0.1 per level to 0.5.
    /// </summary>
    private static readonly float[] WAITETIME_LEVEL = new float[]{1, 1, 1, 1, 1, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f};

    public static GameObject GenerateSoul(int level, int totalKill) {
        // Levels outside 1 to 4 are clamped, so level 0 loads BulletMaker_lv1 and level 9 loads
        // BulletMaker_lv4.
        int tempLevel = Mathf.Clamp(level, 1, 4);
        string path = SOUL_PREFAB_PATH + "BulletMaker_lv" + tempLevel;
        GameObject tempObject = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;

        RocketMaker roketScript = tempObject.GetComponent<RocketMaker>();
        if (roketScript != null) {
            SetRocketMaker(roketScript, KillManager.totalKill);
        }

        // Only direct children are checked, not deeper descendants; objects without a RocketMaker
        // are skipped.
        foreach (Transform individual in tempObject.transform) {
            RocketMaker subRoketScript = individual.GetComponent<RocketMaker>();
            if (subRoketScript != null)
                SetRocketMaker(subRoketScript, KillManager.totalKill);
        }

        return tempObject;
    }

    public static Transform GenerateSoulTran(int level, int totalKill) {
        return GenerateSoul(level, totalKill).transform;
    }

    /// <summary>
    /// Returns 0 below 1 kill and 9 from 3000 kills up.
    /// </summary>
    public static int CurrentSoulLevel(int totalKill) {
        if (totalKill < SOUL_LEVEL_REQUIREMENT[0]) return 0;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[1]) return 1;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[2]) return 2;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[3]) return 3;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[4]) return 4;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[5]) return 5;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[6]) return 6;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[7]) return 7;
        else if (totalKill < SOUL_LEVEL_REQUIREMENT[8]) return 8;
        else return 9;
    }

    /// <summary>
    /// Takes the first threshold the count is below: 200 kills is below 500 (index 5), giving fire
    /// rate 5 and wait 0.9. At 3000 kills or more no branch matches, and the RocketMaker keeps its
    /// existing values.
    /// </summary>
    public static void SetRocketMaker(RocketMaker roketScript, int totalKill) {
        if (totalKill < SOUL_LEVEL_REQUIREMENT[0]) {
            roketScript.fireRate = FIRERATE_LEVEL[0];
            roketScript.waitTime = WAITETIME_LEVEL[0];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[1]) {
            roketScript.fireRate = FIRERATE_LEVEL[1];
            roketScript.waitTime = WAITETIME_LEVEL[1];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[2]) {
            roketScript.fireRate = FIRERATE_LEVEL[2];
            roketScript.waitTime = WAITETIME_LEVEL[2];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[3]) {
            roketScript.fireRate = FIRERATE_LEVEL[3];
            roketScript.waitTime = WAITETIME_LEVEL[3];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[4]) {
            roketScript.fireRate = FIRERATE_LEVEL[4];
            roketScript.waitTime = WAITETIME_LEVEL[4];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[5]) {
            roketScript.fireRate = FIRERATE_LEVEL[5];
            roketScript.waitTime = WAITETIME_LEVEL[5];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[6]) {
            roketScript.fireRate = FIRERATE_LEVEL[6];
            roketScript.waitTime = WAITETIME_LEVEL[6];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[7]) {
            roketScript.fireRate = FIRERATE_LEVEL[7];
            roketScript.waitTime = WAITETIME_LEVEL[7];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[8]) {
            roketScript.fireRate = FIRERATE_LEVEL[8];
            roketScript.waitTime = WAITETIME_LEVEL[8];
        } else if (totalKill < SOUL_LEVEL_REQUIREMENT[9]) {
            roketScript.fireRate = FIRERATE_LEVEL[9];
            roketScript.waitTime = WAITETIME_LEVEL[9];
        }
    }
}
