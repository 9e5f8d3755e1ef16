/*
 * Holds a robot's state and flyer model and announces changes. Each of the three state properties
 * fires its own event on every assignment, even when the value is unchanged. The setters are
 * private, so changes go through the Set methods, and Init resets both weapon states after
 * announcing itself.
 */
using UnityEngine;
using System;

public class RobotPlane : MonoBehaviour
{
    [SerializeField]
    private MSOnlinePlane.PlaneStats _myStats;
    public bool isHighLevelRobot = false;
    public FlyerItem myFlyer;
    public int weaponID = 3;
    [SerializeField]
    private MSOnlinePlane.WeaponState _myWeaponState = MSOnlinePlane.WeaponState.Hide;
    [SerializeField]
    private MSOnlinePlane.WeaponState _mySoulWeaponState = MSOnlinePlane.WeaponState.Hide;

    public MSOnlinePlane.PlaneStats myStats
    {
        get
        {
            return _myStats;
        }
        private set
        {
            _myStats = value;
            if (ChangeStateDispatcher != null)
            {
                ChangeStateDispatcher(this, new EventArgs());
            }
        }
    }

    public MSOnlinePlane.WeaponState myWeaponState
    {
        get
        {
            return _myWeaponState;
        }
        private set
        {
            _myWeaponState = value;
            if (ChangeWeaponStateDispatcher != null)
            {
                ChangeWeaponStateDispatcher(this, new EventArgs());
            }
        }
    }

    public MSOnlinePlane.WeaponState mySoulWeaponState
    {
        get
        {
            return _mySoulWeaponState;
        }
        private set
        {
            _mySoulWeaponState = value;
            if (ChangeSoulWeaponStateDispatcher != null)
            {
                ChangeSoulWeaponStateDispatcher(this, new EventArgs());
            }
        }
    }

    public event EventHandler InitDispatcher;
    public event EventHandler ChangeStateDispatcher;
    public event EventHandler ChangeWeaponStateDispatcher;
    public event EventHandler ChangeSoulWeaponStateDispatcher;

    public void Init()
    {
        // The integer Range excludes 16, so weaponID is 1 to 15.
        weaponID = UnityEngine.Random.Range(1, 16);
        // Invoked with no null check, so a listener must be attached before Init is called.
        InitDispatcher(this, new EventArgs());
        SetWeaponStats(MSOnlinePlane.WeaponState.Hide);
        SetSoulWeaponStats(MSOnlinePlane.WeaponState.Hide);
    }

    public void SetMyStats(MSOnlinePlane.PlaneStats s)
    {
        myStats = s;
    }

    public void SetWeaponStats(MSOnlinePlane.WeaponState s)
    {
        myWeaponState = s;
    }

    public void SetSoulWeaponStats(MSOnlinePlane.WeaponState s)
    {
        mySoulWeaponState = s;
    }

    public void SetHighLevel(bool ishighLv)
    {
        isHighLevelRobot = ishighLv;
        if (isHighLevelRobot)
        {
            // High-level robots draw from rank 45 or 55 with even odds.
            myFlyer = FlyerDatabase.GetFlyerItemGroupByRank((UnityEngine.Random.value > 0.5f) ? 45 : 55).GetRandomItem();
        }
        else
        {
            int[] allRank = new int[] { 15, 25, 35, 45, 55 };
            // Index 0 to 3, so low-level robots draw from ranks 15 to 45.
            myFlyer = FlyerDatabase.GetFlyerItemGroupByRank(allRank[UnityEngine.Random.Range(0, allRank.Length - 1)]).GetRandomItem();
        }
    }

    public void SetFlyer(int flyerID)
    {
        // Replaces any flyer chosen by SetHighLevel; only isHighLevelRobot keeps its value.
        myFlyer = FlyerDatabase.GetItem(flyerID);
    }
}
