/*
 * Reads the radio-on switch whenever its own switch changes and ignores the new state. If that
 * switch is in state 0, it is pecked with the same user when turnOnIfOff is set. In any other
 * state, the radio changes channel.
 */
using UnityEngine;
using UnityEngine.Events;


public class RadioChannelSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public Radio radio;
    
    public bool turnOnIfOff;
    public SwitchReference radioOnSwitch;

    void Start()
    {
        radioOnSwitch.Initialize();
    }

    public void SetState(int state, SwitchUser switchUser)
    {
        //prev state
        if (radioOnSwitch.peckSwitch.switchSystem.currentState == 0)
        {
            //is off
            if (turnOnIfOff)
            {
                //turn on
                radioOnSwitch.peckSwitch.Peck(switchUser);
            }
        }
        else
        {
            //is on
            radio.ChangeChannel();
        }
    }
}
