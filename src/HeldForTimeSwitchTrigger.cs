using UnityEngine;

// trigger switch after a prop is held by a goose for a certain time

public class HeldForTimeSwitchTrigger : MonoBehaviour
{
    public PropReference propReference;
    public SwitchReference switchReference;
    public float mustBeHeldForThisLong;

    float heldTime;
    bool fired;

    void Start()
    {
        propReference.Initialize();
        switchReference.Initialize();
    }

    public void Update()
    {
        // some restrictions on what counts as being held
        if (propReference.prop.heldBy && propReference.prop.heldBy.goose != null)
        {
            // Fires once per continuous hold. Letting go, or being held by a non-goose, resets
            // both the timer and the latch.
            if (!fired)
            {
                heldTime += Time.deltaTime;

                // This is a strict comparison, so with a value of 0 it fires on the first frame
                // with a positive deltaTime.
                if (heldTime > mustBeHeldForThisLong)
                {
                    // The holding goose is passed as the user.
                    switchReference.peckSwitch.Peck(propReference.prop.heldBy.goose.switchUser);
                    fired = true;
                }
            }
                
        }
        else
        {
            heldTime = 0f;
            fired = false;
        }
    }
}
