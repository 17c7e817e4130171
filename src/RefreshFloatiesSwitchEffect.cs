/*
 * On any state change, asks the parent Floaties component to reposition its floaties.
 */
using UnityEngine;


public class RefreshFloatiesSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public void SetState(int state, SwitchUser switchUser)
    {
        GetComponentInParent<Floaties>().SetFloatiesPositions();
    }
}
