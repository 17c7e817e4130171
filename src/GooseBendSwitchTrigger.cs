/*
 * Pecks the referenced switch once, after the first goose in allGeese has looked at an item
 * without highlighting it for more than 1.5 seconds in a row. It then disables itself so Update
 * stops.
 */
using UnityEngine;

public class GooseBendSwitchTrigger : MonoBehaviour
{
    float timeFailingToBend;
    public SwitchReference switchReference;

    void Start()
    {
        switchReference.Initialize();
    }

    public bool BendingTest()
    {
        Goose goose = GameManager.instance.allGeese[0];
        if (goose.isLookingAtItem != null && !goose.isHighlightingItem)
        {
            timeFailingToBend += Time.deltaTime;
        }
        else
        {
            timeFailingToBend = 0f;
        }

        return timeFailingToBend > 1.5f;
    }

    void Update()
    {
        if (BendingTest())
        {
            switchReference.peckSwitch.Peck(null);
            enabled = false;
        }
    }
}
