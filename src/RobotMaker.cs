/*
 * Spawns computer-controlled planes, tracks them in allRobots, and removes them together, all
 * through a static instance that Awake sets. Start fills three spawn positions, and ResetPlaneIDs
 * fills a three-entry flyer ID list. GenerateSingleGameRobot pairs position i with flyer i, and
 * the final robot of a call gets the last, higher-rank ID and the high-level flag.
 * NotifyWeaponLoot searches the same tracked list to hand a weapon pickup to the closest unarmed
 * robot.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotMaker : MonoBehaviour
{
    public static RobotMaker instance;
    public GameObject robotPrefab;
    public List<GameObject> allRobots;

    private int lowLvBot1;
    private int lowLvBot2;
    private int highLvBot;

    /// <summary>
    /// Ranks the two low-level flyer IDs are drawn from, although the index range used below
    /// reaches only the first four.
    /// </summary>
    private int[] allRank = new int[] { 15, 25, 35, 45, 55 };
    private List<int> flyerIDs = new List<int>();
    private List<Vector3> posList = new List<Vector3>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        allRobots = new List<GameObject>();
        ResetPlaneIDs();
        posList.Add(new Vector3(1.5f, -3.0f, 0.0f));
        posList.Add(new Vector3(-1.5f, -3.0f, 0.0f));
        posList.Add(new Vector3(1.5f, 3.0f, 0.0f));
    }

    //Assign robot type based on num of player in a room
    public static void GenerateSingleGameRobot(int num)
    {
        if (instance == null)
            return;

        // About a 15% chance per call to redraw the three flyer IDs; otherwise robots reuse the
        // previous set.
        if (Random.value > 0.85f)
            instance.ResetPlaneIDs();

        // The count wraps modulo 4, so 0 to 3 robots spawn, which posList covers. For example, 5
        // gives 1 robot, which is also the last and so is high level with flyerIDs[2]; 3 gives
        // low-level robots at posList[0] and [1] plus a high-level one at [2].
        num %= 4;
        for (int i = 0; i < num; i++)
        {
            if (i == num - 1)
            {
                GenerateRobot(instance.posList[i], instance.flyerIDs[instance.flyerIDs.Count - 1], true);
            }
            else
            {
                GenerateRobot(instance.posList[i], instance.flyerIDs[i], false);
            }
        }
    }

    public static void GenerateRobot(Vector3 pos, int FlyerID, bool isHighLv)
    {
        var newRobot = Instantiate(instance.robotPrefab, pos, Quaternion.identity) as GameObject;
        RobotPlane robot = newRobot.GetComponent<RobotPlane>();
        // SetHighLevel picks its own random flyer and SetFlyer then replaces it, so this order
        // lets FlyerID decide the model.
        robot.SetHighLevel(isHighLv);
        robot.SetFlyer(FlyerID);
        if (robot != null)
        {
            robot.Init();
        }
        instance.allRobots.Add(newRobot);
    }

    public static void NotifyWeaponLoot(Transform weaponLootTran)
    {
        if (instance != null)
        {
            RobotPlaneController nearestRobot = null;
            foreach (var robotGO in instance.allRobots)
            {
                RobotPlaneController robotPlaneController = robotGO.GetComponent<RobotPlaneController>();
                // The first unarmed robot is the starting candidate. Later robots replace it only
                // when they are unarmed and closer.
                if (nearestRobot == null && robotPlaneController != null && robotPlaneController.isWeaponEquipped == false)
                {
                    nearestRobot = robotPlaneController;
                    continue;
                }
                if (robotPlaneController != null && robotPlaneController.isWeaponEquipped == false)
                {
                    float curDist = Vector3.Distance(robotPlaneController.transform.position, weaponLootTran.position);
                    float nearestDist = Vector3.Distance(nearestRobot.transform.position, weaponLootTran.position);
                    if (curDist < nearestDist)
                    { nearestRobot = robotPlaneController; }
                }
            }
            // Stays null when the list is empty or every robot is armed, and then no robot is
            // told.
            if (nearestRobot != null)
            {
                nearestRobot.SetWeaponLootTran(weaponLootTran);
            }
        }
    }

    public void ResetPlaneIDs()
    {
        flyerIDs.Clear();
        // Random.Range with ints excludes the upper bound, so the index runs 0 to 3 and the rank
        // is 15 to 45.
        flyerIDs.Add(FlyerDatabase.GetFlyerItemGroupByRank(allRank[Random.Range(0, allRank.Length - 1)]).GetRandomItem().id);
        flyerIDs.Add(FlyerDatabase.GetFlyerItemGroupByRank(allRank[Random.Range(0, allRank.Length - 1)]).GetRandomItem().id);
        // The third ID is always rank 45 or 55, and it must stay last because the high-level robot
        // reads the final entry.
        flyerIDs.Add(FlyerDatabase.GetFlyerItemGroupByRank((Random.value > 0.5f) ? 45 : 55).GetRandomItem().id);
    }

    public static void DestroyAllRobots()
    {
        if (instance != null)
        {
            foreach (var robot in instance.allRobots)
            {
                RobotPlane robotPlane = robot.GetComponent<RobotPlane>();
                if (robotPlane != null)
                {
                    // Every robot is set to Hide first, firing its state-change event, before any
                    // robot is destroyed.
                    robotPlane.SetMyStats(MSOnlinePlane.PlaneStats.Hide);
                }
            }
            foreach (var robot in instance.allRobots)
            {
                Destroy(robot);
            }
            // Cleared so that later loot notifications and the ending screen no longer see the
            // destroyed objects.
            instance.allRobots.Clear();
        }
    }
}
