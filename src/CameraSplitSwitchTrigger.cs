/*
 * Pecks the referenced switch with no user once the camera tether has stayed broken for longer
 * than requiredDuration seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraSplitSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchReference;
    public float requiredDuration;
    float runningTotal;

    void Start()
    {
        switchReference.Initialize();

        if (switchReference.peckSwitch == null)
        {
            Debug.LogWarning(this + ": switch trigger has no switch to trigger");
            return;
        }
    }

    void Update()
    {
        if (GameManager.instance.cameraManager.hasBrokenTether)
        {
            // Accumulation stops once the total passes the limit, so one break fires once. For
            // example, requiredDuration 2 with 0.6 s frames gives 0.6, 1.2, 1.8, 2.4 and fires at
            // 2.4. Restoring the tether resets the total for the next break.
            if (runningTotal < requiredDuration)
            {
                runningTotal += Time.deltaTime;
                if (runningTotal > requiredDuration)
                {
                    HitSwitch();
                }
            }
        }
        else
        {
            runningTotal = 0f;
        }
    }

    private void HitSwitch()
    {
        switchReference.peckSwitch.Peck(null);
    }
}
