/*
 * Keeps a beep clip in a static field so any code can play it through PlayBeep.
 */
using UnityEngine;

public class TrackingBeep : MonoBehaviour
{
    public AudioClip beep;
    private static AudioClip internal_beep;

    void Awake()
    {
        // The most recently woken instance's clip is the one used.
        internal_beep = beep;
    }

    public static void PlayBeep()
    {
        NGUITools.PlaySound(internal_beep);
    }
}
