/*
 * FMOD event paths for the back, ready, unready and progress sounds on a ready menu.
 */
using System;
using UnityEngine;

[Serializable]
public struct ReadyMenuSounds
{
    [FMODUnity.EventRef] public string backSound;
    [FMODUnity.EventRef] public string readySound;
    [FMODUnity.EventRef] public string unreadySound;
    [FMODUnity.EventRef] public string progressSound;
}
