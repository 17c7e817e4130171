using UnityEngine;

/// <summary>
/// Fires one switch when the first goose in the zone starts moving faster than minSpeed, and
/// another when it slows down or leaves the zone.
/// </summary>
public class GooseMovingSwitchTrigger : MonoBehaviour
{
    public GooseZone gooseZone;
    [Header("switches")]
    public SwitchReference onStartMoving;
    public SwitchReference onStopMoving;
    [Header("tunings")]
    public float minSpeed = 1;
    [Header("debug")]
    public bool logVerbose;

    bool isMoving;
    bool hadGoose;
    Vector3 previousPosition;    

    void Start()
    {
        onStartMoving.Initialize();
        onStopMoving.Initialize();
    }

    void Update()
    {
        if (gooseZone.hasGoose)
        {
            Goose goose = gooseZone.geese[0];

            if (!hadGoose)
                previousPosition = goose.transform.position;
            hadGoose = true;

            // The squared distance moved this frame is divided by the frame time squared and compared with
            // minSpeed squared, which avoids a square root each frame.
            float speed = (goose.transform.position - previousPosition).sqrMagnitude / (Time.deltaTime * Time.deltaTime);
            bool fasterThanMinSpeed = speed > minSpeed*minSpeed;

            // This is updated only while the zone holds a goose, and is reset to the goose's own
            // position on the first frame after a goose enters.
            previousPosition = goose.transform.position;

            if (logVerbose)
                Debug.Log(this + " has goose. Current speed: " + Mathf.Sqrt(speed));

            // Fires only when the state flips, not on every frame the goose keeps moving.
            if (fasterThanMinSpeed != isMoving)
                Set(fasterThanMinSpeed);
        }
        else
        {
            hadGoose = false;
            // When the goose leaves the zone, that counts as stopping, so a stop switch always
            // follows a start.
            if (isMoving)
                Set(false);
        }
    }

    /// <summary>
    /// Either switch may be left unassigned. The state is stored even when nothing fires.
    /// </summary>
    void Set(bool isMoving)
    {
        if (logVerbose)
            Debug.Log(this + " is goose moving?: " + isMoving);

        this.isMoving = isMoving;

        if (isMoving && onStartMoving.peckSwitch)
        {
            if (logVerbose)
                Debug.Log(this + " firing switch " + onStartMoving.peckSwitch);
            onStartMoving.peckSwitch.Peck();
        }

        if (!isMoving && onStopMoving.peckSwitch)
        {
            if (logVerbose)
                Debug.Log(this + " firing switch " + onStopMoving.peckSwitch);
            onStopMoving.peckSwitch.Peck();
        }
    }
}
