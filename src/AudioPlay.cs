using UnityEngine;

public class AudioPlay : MonoBehaviour {
    public AudioSource[] sounds;

    /// <summary>
    /// index must be within sounds; anything else throws IndexOutOfRangeException.
    /// </summary>
    public void Play(int index)
    {
        sounds[index].Play();     
    }

    public void Stop(int index)
    {
        sounds[index].Stop();
    }
	
}
