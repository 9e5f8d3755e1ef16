/*
 * Speeds up a laser's "rotate" animation as GameManager.gameTime grows: stopped up to 38, then
 * 0.2, 0.8 above 65 and 1.4 above 180.
 */
using UnityEngine;

public class LaserRotation : MonoBehaviour
{
    private void FixedUpdate ()
    {
        if (GameManager.gameTime > 180)
        {
            GetComponent<Animation> () ["rotate"].speed = 1.4f;
            if (!GetComponent<Animation> ().isPlaying)
            {
                GetComponent<Animation> ().Play ();
            }
        } else if (GameManager.gameTime > 65)
        {
            GetComponent<Animation> () ["rotate"].speed = 0.8f;
            if (!GetComponent<Animation> ().isPlaying)
            {
                GetComponent<Animation> ().Play ();
            }
        } else if (GameManager.gameTime > 38)
        {
            // In this band the speed is only set when playback starts, so a clip already running
            // keeps its previous speed.
            if (!GetComponent<Animation> ().isPlaying)
            {
                GetComponent<Animation> () ["rotate"].speed = 0.2f;
                GetComponent<Animation> ().Play ();
            }
        } else
        {
            GetComponent<Animation> ().Stop ();
        }
    }
}
