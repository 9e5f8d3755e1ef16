using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System;
using UnityStandardAssets.Network;

/// <summary>
/// Kinect version was using info like when the player was hitting the sand with his hand to provide this 
/// random seed, so that the procedural generation of laser stays sync between players. As we get rid of Kinect,
/// we need to replace that using our own random generator and send that random seed to all clients.
/// The spawn rate for this hazard stays the same.
/// </summary>
public partial class OnlineLaserGen : UnityEngine.Networking.NetworkBehaviour {

    private const float GENERATE_INTERVAL = 5.0f; // Laser generate every ~5 sec
    private const float START_DELAY = 1.0f; // Start delay, sec
    private const float LASER_INTERVAL = 0.02f; // Delay between individual lasers

    [SyncVar]
    private int _seed;

    private float _nextEventTime;
    private System.Random _myRandom;

    [ServerCallback]
    void Awake () {
        if (!NetworkServer.active) {
            return; //Don't execute on clients.
        }
        _nextEventTime = Time.time + START_DELAY;
        
        //Create a new seedID that will be used to sync the hit-locations on clients.
        _seed = UnityEngine.Random.Range(0, 1000);
        // The SyncVar seed stays fixed after Awake, and only the burst seeds change.
        _myRandom = new System.Random(_seed);
    }

    [ServerCallback]
    void Update () {
        if (!NetworkServer.active) {
            return; // Don't execute on clients.
        }

        //Generate Laser
        if (Time.time > _nextEventTime) {
            GenerateLasers();            
            // The interval is measured from when the burst starts, not when it ends.
            _nextEventTime = Time.time + GENERATE_INTERVAL;
        }
    }

    /// <summary>
    /// Send the seedID to all clients
    /// </summary>
    [ClientRpc]
    private void RpcOnlineBrustGenerate (int seed) {
        //Spawn stuff on tvs
        ObjectsGenerator.instance.OnlineSpawnLaserBurst(seed, 1);
    }

    /// <summary>
    /// Coroutine to avoid putting this in a function in UPDATE
    /// </summary>
    public void GenerateLasers() {
        //Use your generator instead of the one in LaserBurstAnim to synchronize all players.
        //we need to wait a little bit between individual lasers to avoid all at once
        AudioManager.PlayLaser();
        StartCoroutine(GenerateLaserCoroutine());
    }
    
    /// <summary>
    /// Use own generator instead of Laser Anim one to be deterministic online.
    /// </summary>
    public IEnumerator GenerateLaserCoroutine() {
        //Use your own random generator
        for( int i = 0; i < 12; i ++) {
            // Each Next() call advances the host-side sequence, so only the host draws from it.
            // Clients get the derived per-laser seeds, never the sequence itself.
            int randomSeed = _myRandom.Next();

            // In a TV session the host spawns the burst locally instead of sending an RPC. Every
            // other host sends each seed through the RPC, so all clients spawn from identical
            // values.
            if (LobbyManager.isTVOSConnection && isServer) { 
                ObjectsGenerator.instance.OnlineSpawnLaserBurst(randomSeed, 1);
            }
            else {   
                CallRpcOnlineBrustGenerate(randomSeed);
            }

            // With twelve lasers at 0.02 s apart, a burst takes about 0.24 s, which is well inside
            // the 5 s generate interval.
            yield return new WaitForSeconds(LASER_INTERVAL);
        }
    }
}
