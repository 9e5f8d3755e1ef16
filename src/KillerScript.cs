/*
 * Component holding a single integer killerId set in the Inspector.
 */
using UnityEngine;

public class KillerScript : MonoBehaviour {

    public int killerId;
}
