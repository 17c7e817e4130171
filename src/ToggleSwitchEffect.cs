/*
 * Shows or hides a GameObject and plays or stops a particle system, either of them optional,
 * according to settings indexed by switch state. The initial state is applied only when there is
 * more than one setting.
 */
using UnityEngine;


public class ToggleSwitchEffect : MonoBehaviour, ISwitchEffect, ISwitchInitialEffect
{
    public GameObject entireObject;
    public ParticleSystem particleSys;
    public bool[] settings;

    public void SetState(int stateNumber, SwitchUser switchUser)
    {
        // For example, with settings of length 2, state 2 logs a warning and changes nothing.
        if (settings.Length - 1 < stateNumber)
        {
            Debug.LogWarning(this + " hasn't got enough settings to go to state: " + stateNumber, this);
            return;
        }

        bool state = settings[stateNumber];

        if (entireObject)
        {
            entireObject.SetActive(state);
        }

        if (particleSys)
        {
            if (state)
            {
                particleSys.Play();
            }
            else
            {
                particleSys.Stop();
            }
        }
    }

    public void SetInitialState(int stateNumber, SwitchUser user)
    {
        if (settings.Length > 1)
        {
            SetState(stateNumber, user);
        }
    }
}
