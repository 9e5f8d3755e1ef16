/*
 * Shows a machine object on a timed cycle. FixedUpdate calls StartMachine once nextAppearTime
 * passes and StopMachine once endTime passes, each pushing its deadlines forward. Starting clears
 * ObjectsGenerator's event animations, and stopping calls EnterWorld.
 */
using UnityEngine;

public class EnigmaMachine : MonoBehaviour {

    public GameObject machine;
    public static EnigmaMachine instance;

    private float endTime;
    private float nextAppearTime;
    private bool isRunning = false;

    private float nextCoinTime;
    private void Start()
    {
        // First run begins at 1200 s and lasts 50 s.
        nextAppearTime = 24 * 50;
        endTime = nextAppearTime + 50;
        instance = this;
    }

    [ContextMenu("StartMachine")]
    public void StartMachine()
    {
        machine.SetActive(true);
        ObjectsGenerator.instance.eventsAnimations = new Animation[0];
        endTime = Time.time + 50;
        // The next run begins 1200 s after this one's 50 s end.
        nextAppearTime = Time.time + 24 * 50 + 50;
        isRunning = true;

    }

    public void StopMachine()
    {
        UIExpansions.instance.EnterWorld();
        machine.SetActive(false);
        endTime = Time.time + 24 * 50;
        isRunning = false;
    }

    private void FixedUpdate()
    {
        if(Time.time > endTime)
        {
            StopMachine();
        }
        if(Time.time > nextAppearTime)
        {
            StartMachine();
        }
    }

}
