using UnityEngine;

public class BreakJointSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public Joint joint;
    /// <summary>
    /// At -1 every state breaks the joint, going by the matching PeckSwitch does.
    /// </summary>
    public int specificState = -1; //if state set, will only break joint when specific state set

    void Start()
    {
        if ( joint == null )
            Debug.LogWarning( "the break joint effect: " + gameObject.name + " has no joint so it won't work." );
    }
    public void SetState( int state, SwitchUser switchUser )
    {
        if ( PeckSwitch.DoesSpecificStateMatch( specificState, state ) )
            Destroy( joint );
    }
}
