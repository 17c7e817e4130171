/*
 * Wraps a particle system with an on/off flag. Play or Stop is called only when the requested
 * state differs, and with no system assigned the flag stays unchanged.
 */
using UnityEngine;

[System.Serializable]
public class SingleEmoter
{
    public bool active;
    public ParticleSystem system;

    public void SetEnabled(bool a)
    {
        if (system != null && a != active)
        {
            active = a;
            if (active) {
                system.Play();
            }
            else {
                system.Stop();
            }
        }
    }
}
