/*
 * Pecks the referenced switch when any goose keeps flapping for longer than minDuration, while the
 * optional condition switch allows it. Update records when a flap starts and measures its length
 * through currentFlapDuration. The cleared flag allows only one peck per continuous flap, until
 * flapping stops or the condition fails.
 */
using UnityEngine;

// "Completes once a flap is held for a while"

public class FlapSwitchTrigger : MonoBehaviour
{
    public SwitchReference switchToTrigger;
    public SwitchConditionOtherSwitch condition;
    public float minDuration;

    float timeAtStartOfCurrentFlap;
    bool isFlapping;
    bool cleared;
    
    public float currentFlapDuration
    {
        get
        {
            if (isFlapping)
            {
                return Time.time - timeAtStartOfCurrentFlap;
            }
            else
            {
                return 0f;
            }
        }
    }

    /// <summary>
    /// Returns the first flapping goose in allGeese, so with several geese the earlier one in the
    /// list supplies the switch user.
    /// </summary>
    public Goose IsAnyoneFlapping()
    {
        foreach (Goose goose in GameManager.instance.allGeese)
        {
            if (goose.gooseWings.isFlapping)
            {
                return goose;
            }
        }

        return null;
    }

    void Start()
    {
        switchToTrigger.Initialize();
    }

    public void Update()
    {
        // check that the switch condition is met
        if (condition != null && !condition.IsConditionMet(null))
        {
            isFlapping = false;
            cleared = true;
            return;
        }

        // otherwise, track duration
        Goose flappingGoose = IsAnyoneFlapping();
        if (flappingGoose && !isFlapping)
        {
            timeAtStartOfCurrentFlap = Time.time;
        }

        isFlapping = flappingGoose;
        if (!isFlapping)
        {
            cleared = true;
        }

        // if the duration was enough, trigger the switch
        if (cleared && currentFlapDuration > minDuration)
        {
            // The duration is non-zero only while isFlapping is true, which requires a flapping
            // goose, so flappingGoose is set here.
            switchToTrigger.peckSwitch.Peck(flappingGoose.switchUser);
            cleared = false;
        }
    }
}
