/*
 * Drives a robot plane each frame while its RobotPlane model is in the Gaming state. When unarmed,
 * it chases the first plane in MSOnlinePlane.allPlanes, or the origin if that list is empty. When
 * armed, it wanders between positions taken from CoinsGenerator. AddHitForce switches movement to
 * a 0.2 s knockback that a coroutine ends. Trigger contacts either kill the robot and spawn coins,
 * or pick up weapon loot and turn on the weapon hinge motor.
 */
using UnityEngine;
using System.Collections;

public class RobotPlaneController : MonoBehaviour
{
    public enum ActionState
    {
        Idle,
        Move,
        Charing
    }
    [SerializeField]
    RobotPlane planeModel;
    [SerializeField]
    HingeJoint2D myWeaponHinge;

    [SerializeField]
    CircleCollider2D myCollider;

    Rigidbody2D _myRB;

    private ActionState myActionState;
    private Transform weaponLootTran;
    public Vector3 targetPos;
    /// <summary>
    /// Units per second; step turns this into distance per frame, for example 1 / 60 ≈ 0.0167 at 60
    /// fps.
    /// </summary>
    private float speed = 1.0f;
    private float nextEventTime = 0.0f;
    private readonly float EVENT_INTERVAL = 3.0f;
    private readonly float WEAPON_MOTOR = 300.0f;
    private float step = 0.0f;

    private bool isHittedShip = false;
    public Vector2 hitForce;

    private Vector2 calHitForce = Vector2.zero;

    public ParticleObject hitEffect;

    public bool isGaming
    {
        get
        {
            return (planeModel.myStats == MSOnlinePlane.PlaneStats.Gaming);
        }
    }

    public bool isWeaponEquipped
    {
        get
        {
            return (planeModel.myWeaponState == MSOnlinePlane.WeaponState.Show);
        }
    }

    void Awake()
    {
        _myRB = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        step = speed * Time.deltaTime;
        targetPos = CoinsGenerator.GetCoinSpawnPos();
        nextEventTime = Time.time + EVENT_INTERVAL;
    }

    void Update()
    {
        if (planeModel.myStats != MSOnlinePlane.PlaneStats.Gaming)
        {
            return;
        }

        //Move robot if not stay still
        if (!isHittedShip)
        {
            step = speed * Time.deltaTime;
            if (planeModel.myWeaponState == MSOnlinePlane.WeaponState.Hide)
            {
                Vector3 playerPos = GetTargetPos();
                // The robot stops 0.8 units short of the player instead of overlapping it.
                if (Vector3.Distance(transform.position, playerPos) > 0.8f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, GetTargetPos(), step);
                }
            }
            else
            {
                // MoveTowards lands exactly on the target once it is within one step, so this test
                // fires and a new wander point is picked.
                if (transform.position == targetPos)
                {
                    targetPos = CoinsGenerator.GetCoinSpawnPos();
                }
                transform.position = Vector3.MoveTowards(transform.position, targetPos, step);
            }
        }
        else //Charing (Got hit by enemy)
        {
            // Knockback moves the body directly by hitForce every frame for 0.2 s.
            _myRB.position += hitForce;
            // Keeps the body awake so physics handles it at the moved position.
            _myRB.WakeUp();
        }
    }

    public void SetWeaponLootTran(Transform weaponTran)
    {
        weaponLootTran = weaponTran;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (planeModel.myStats != MSOnlinePlane.PlaneStats.Gaming)
        {
            return;
        }

        PVPKillerNotifier otherKN = other.GetComponent<PVPKillerNotifier>();
        if (otherKN != null)
        {
            if (otherKN.killerPlane != null)
            {
                // Death order is state, weapons, then collider off, so no further triggers reach
                // this robot. High-level robots drop 5 coins and others 2, the same counts the
                // ending screen credits to robots.
                planeModel.SetMyStats(MSOnlinePlane.PlaneStats.Died);
                planeModel.SetWeaponStats(MSOnlinePlane.WeaponState.Hide);
                planeModel.SetSoulWeaponStats(MSOnlinePlane.WeaponState.Show);
                myCollider.enabled = false;
                if (planeModel.isHighLevelRobot)
                {
                    CoinsGenerator.SpawnMultipleCoins(this.transform.position, 5);
                }
                else
                {
                    CoinsGenerator.SpawnMultipleCoins(this.transform.position, 2);
                }
            }
        }

        OnlineWeaponLoot otherWL = other.GetComponent<OnlineWeaponLoot>();
        if (otherWL != null)
        {
            // The loot is consumed on any contact, even when the robot already has a weapon and
            // gains nothing.
            otherWL.LocalDoLoot();
            if (planeModel.myWeaponState == MSOnlinePlane.WeaponState.Hide)
            {
                EquipWeapon();
            }
        }
    }

    public Vector3 GetTargetPos()
    {
        // Every robot targets index 0 of the shared plane list, not the nearest plane.
        if (MSOnlinePlane.allPlanes.Count >= 1)
        {
            return MSOnlinePlane.allPlanes[0].transform.position;
        }
        return Vector3.zero;
    }

    void EquipWeapon()
    {
        planeModel.SetWeaponStats(MSOnlinePlane.WeaponState.Show);
        // JointMotor2D is a struct, so it is copied, changed and assigned back for the new speed
        // to apply.
        JointMotor2D jointMotor = myWeaponHinge.motor;
        jointMotor.motorSpeed = WEAPON_MOTOR;
        myWeaponHinge.motor = jointMotor;
        myWeaponHinge.useMotor = true;
    }

    public void AddHitForce(Vector3 force)
    {
        // The Vector3 converts to Vector2 here, dropping z; a zero force stores zero and starts
        // nothing.
        hitForce = force;
        if (hitForce != Vector2.zero)
        {
            isHittedShip = true;
            calHitForce = Vector2.zero;
            // Each nonzero hit starts its own timer, and whichever ends first clears the
            // knockback. The push totals hitForce times the frames in 0.2 s, about 12 frames at 60
            // fps.
            StartCoroutine(OneSecHit());
            if (hitEffect != null)
            {
                hitEffect.PlayEffect();
            }
            else
            {
                Debug.LogError("RobotPlaneController:AddHitForce()->hitEffect is NULL. Check reference in scene.");
            }
        }
    }

    IEnumerator OneSecHit()
    {
        yield return new WaitForSeconds(0.2f);
        calHitForce = Vector2.zero;
        hitForce = Vector2.zero;
        isHittedShip = false;
    }
    
    [ContextMenu("PrintStep")]
    public void PrintStep()
    {
        Debug.LogError("Plane step: " + step);
    }
}
