/*
 * Plays or stops one of the inspector-assigned AudioSources by array index; the Channel values are
 * such indexes.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour {
    /// <summary>
    /// Indexes into sounds.
    /// </summary>
    public enum Channel { SFX1 = 1, SFX3 = 3 }

    public AudioSource[] sounds;

    public void Play(int index)
    {
        sounds[index].Play();     
    }

    public void Stop(int index)
    {
        sounds[index].Stop();
    }
	
}
