/*
 * On a matching switch state, shoos geese in a direction derived from shooAim. It shoos the
 * specifically referenced goose if that resolves, otherwise every goose currently in gooseZone.
 * Particles and movement locking follow noParticle and lockMovement.
 */
using UnityEngine;


public class ShooGooseSwitchEffect : MonoBehaviour, ISwitchEffect
{
    public Transform shooAim;
    public bool shooAwayFromAim;
    public GooseZone gooseZone;
    public bool noParticle;
    public bool lockMovement;
    public int specificState = -1;
    public GooseReference alwaysShooThisGoose;

    public void Shoo(Goose goose)
    {
        // The vector runs from the goose to the aim point and is negated for shooAwayFromAim. For
        // example, a goose at (0,0,0) and an aim at (2,0,0) give (2,0,0), or (-2,0,0) when shooing
        // away.
        Vector3 aimDir = (shooAim.position - goose.transform.position);
        if (shooAwayFromAim)
        {
            aimDir *= -1f;
        }
        goose.gooseShooer.Shoo(aimDir, !noParticle, lockMovement);
    }
    
    public void SetState(int state, SwitchUser switchUser)
    {
        if (PeckSwitch.DoesSpecificStateMatch(specificState, state))
        {
            Goose g = alwaysShooThisGoose.goose();

            if (g != null)
            {
                Shoo(g);
            }
            else if (gooseZone != null)
            {
                for (int i = 0; i < gooseZone.geese.Count; i++)
                {
                    Shoo(gooseZone.geese[i]);
                }
            }
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;

        if (shooAim != null)
        {
            Gizmos.DrawWireSphere(shooAim.position, 0.05f);
        }
    }
}
