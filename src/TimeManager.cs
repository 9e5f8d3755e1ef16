/*
 * Raises didSecondPassedEvent about once per second of unscaled time, so pausing through
 * Time.timeScale does not stop it.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
    public delegate void Action();
    public static event Action didSecondPassedEvent;
    
    private float _deltaSecondPulse;
    
    void Start() {        
        _deltaSecondPulse = Time.unscaledTime + 1;
    }
    
    void Update() {
        if (Time.unscaledTime >= _deltaSecondPulse)
            DoSecondPassed();
    }
    
    private void DoSecondPassed() {
        // The next pulse is measured from now, so a long frame fires one event rather than
        // catching up on missed seconds.
        _deltaSecondPulse = Time.unscaledTime + 1;
        
        if (didSecondPassedEvent != null)
            didSecondPassedEvent ();
    }
} // class
