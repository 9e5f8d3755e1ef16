/*
 * Recognizes circular gestures from a stream of tracks. EnterTrack ignores a repeat of the last
 * track, queues the new one and keeps only the latest four. It then calls the first action if they
 * run clockwise, the second if counter-clockwise, otherwise the third. Clockwise follows the enum
 * order RightUp, RightDown, LeftDown, LeftUp, wrapping back to RightUp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MovementSensor {
    public enum MoveTrack
    {
        RightUp,
        RightDown,
        LeftDown,
        LeftUp,
        Other
    };

    public const int TRACK_COUNT = 4;
    
    public Action myAction1;
    public Action myAction2;
    public Action myAction3;

    public Queue preTracks = new Queue();
    public MoveTrack lastTrack = MoveTrack.Other;

    public MovementSensor(Action a1, Action a2, Action a3)
    {
        myAction1 = a1;
        myAction2 = a2;
        myAction3 = a3;
    }

    void Start()
    {
    }

    public delegate void Action ();
    public void EnterTrack (MoveTrack newTrack)
    {
        if ( newTrack == lastTrack )
            return;

        preTracks.Enqueue (newTrack);
        lastTrack = newTrack;

        if (preTracks.Count >  TRACK_COUNT)
            preTracks.Dequeue ();

        if ( IsClockwise() )
            myAction1 ();
        else if ( IsCounterClockwise () )
            myAction2 ();
        else
            myAction3();
    }

    public bool IsClockwise()
    {
        object[] list = preTracks.ToArray ();

        if ( list.Length < TRACK_COUNT )
            return false;

        for ( int i=0; i < list.Length-1; i++ )
        {
            // Other casts to 4, and (4 + 1) % 4 is 1, so without the explicit check Other followed
            // by RightDown would pass. Example: RightDown, LeftDown, LeftUp, RightUp is 1, 2, 3,
            // 0, which is clockwise.
            if ( (MoveTrack)list[i] == MoveTrack.Other || ( (int)list[i] + 1 ) % TRACK_COUNT != (int)list[i+1] )
                return false;
        }
        return true;
    }

    public bool IsCounterClockwise()
    {
        object[] list = preTracks.ToArray();

        if ( list.Length < TRACK_COUNT )
            return false;

        for (int i = 0; i < list.Length - 1; i++)
        {
            // Checks Other on the later element, where (4 + 1) % 4 = 1 could otherwise match
            // RightDown.
            if ( (MoveTrack)list[i+1] == MoveTrack.Other || (int)list[i] != ( (int)list[i+1] + 1 ) % TRACK_COUNT )
                return false;
        }
        return true;
    }
}
