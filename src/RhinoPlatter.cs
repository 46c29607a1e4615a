/*
 * Plays the first two log animations at the same moment; it needs at least two entries.
 */
using UnityEngine;

public class RhinoPlatter : BasePlatter
{
    public Animation[] logs;

    public void FireLogs()
    {
        logs[ 0 ].Play();
        logs[ 1 ].Play();
    }
}
