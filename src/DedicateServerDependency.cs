/*
 * Holds an online plane prefab reference and idle-detector field; no behaviour.
 */
using UnityEngine;

public class DedicateServerDependency : MonoBehaviour
{
    public GameObject msOnlinePlanePrefab;
    PlayerIdleDetector myIdleDetector;
}
