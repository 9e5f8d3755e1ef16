/*
 * Spawns bombs beside the ship in timed bursts while the combo is on. EnableCombo loads a prefab
 * from Resources based on the shooter's running state and schedules the first burst. FixedUpdate
 * then starts a SpawnSequence each time the schedule comes due. Every collider on a spawned object
 * gets a PVPKillerNotifier naming the shooter, which BodyPartController checks so that the
 * shooter's own bombs are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ComboPart_ComboSpawner : ComboPart
{
    [SerializeField]
    private float fireRate = 1;

    [SerializeField]
    private int fireTimes = 1;

    [SerializeField]
    private float timeWaitForFirstSpawn = 2f;

    [SerializeField]
    private float timeInterval = 5f;

    [SerializeField]
    private Vector3 offSetPos = Vector3.zero;

    [SerializeField]
    private int[] requireIDs;

    [SerializeField]
    private GameObject comboObjPrefab;


    private float nextSpawnTime;

    private Transform myTransform;

    private void Awake()
    {
        myTransform = transform;
    }

    void FixedUpdate()
    {
        if (!this.isComboEnabled) {
            return;
        }

        if (Time.time > nextSpawnTime)
        {
            StartCoroutine(SpawnSequence());
            // The schedule advances from its previous target, not from the current time. For
            // example, enabling at t=10 with a wait of 2 and an interval of 5 gives bursts at
            // about 12, 17 and 22. A burst that lasts longer than timeInterval overlaps the next
            // one.
            nextSpawnTime += timeInterval;
        }
    }

    // Customize the bomb skills
    public override void EnableCombo()
    {
        if (this.shooterPlayer != null)
        {
            if (this.shooterPlayer.msController.isRunning)
            {
                this.comboObjPrefab = Resources.Load("Prefabs/BlueBomb") as GameObject;
            }
            else
            {
                this.comboObjPrefab = Resources.Load("Prefabs/Bomb") as GameObject;
            }
        }
        else
        {
            this.comboObjPrefab = Resources.Load("Prefabs/Bomb") as GameObject;
        }


        // The first burst comes timeWaitForFirstSpawn seconds after enabling.
        nextSpawnTime = Time.time + this.timeWaitForFirstSpawn;

        isComboEnabled = true;
    }

    public override void DisableCombo()
    {
        if (isComboEnabled)
        {
            nextSpawnTime = 0;
            isComboEnabled = false;
        }
    }

    private void SpawnComboObj()
    {
        Transform comboObj = ObjectsGenerator.instance.SpawnCountOutObject(myTransform.position + offSetPos, comboObjPrefab.transform);

        Collider2D[] colArray = comboObj.GetComponentsInChildren<Collider2D>(true);

        if (colArray != null && colArray.Length > 0) {
            foreach(Collider2D col in colArray) {
                PVPKillerNotifier notifier = col.transform.GetComponent<PVPKillerNotifier>();
                if (notifier == null) {
                    // Any collider without a notifier gets one, so every collider reports the
                    // shooter.
                    notifier = col.gameObject.AddComponent<PVPKillerNotifier>();
                }
                notifier.killerPlane = shooterPlayer;
            }
        }
    }

    private IEnumerator SpawnSequence()
    {
        // Each burst runs fireTimes rounds. Each round spawns once per pass of the inner loop,
        // with passes 1/fireRate seconds apart. With fireRate 2 and fireTimes 3, that is six
        // spawns 0.5 s apart.
        for (int i = 0; i < fireTimes; i++)
        {
            int j = 0;
            // A fractional rate rounds the pass count up: fireRate 1.5 runs j=0 and j=1, giving
            // two spawns about 0.67 s apart.
            while (j < fireRate)
            {
                SpawnComboObj();


                yield return new WaitForSeconds(1f / fireRate);
                j++;
            }
        }
    }
}
