/*
 * Marks this component's object to survive scene loads, from Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake ()
    {
        DontDestroyOnLoad(this);
    }
}
