/*
 * Waits until the first goose in the game manager's list is active and enabled, pecks the switch,
 * then disables itself so the peck happens once.
 */
using UnityEngine;


public class PlayerIsActiveSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;

    void Start()
    {
        switchReference.Initialize();
    }

    void Update()
    {
        Goose player = GameManager.instance.allGeese[0];
        if (player.isActiveAndEnabled)
        {
            switchReference.peckSwitch.Peck();
            enabled = false;
        }
    }

}
