/*
 * Pushes the goose away when shooed. Shoo ends any pose, turns the goose along the flattened
 * direction, sets its speed to 2.25, drops what it holds and stamps the shoo time for the beak.
 * Update then checks whether the goose really moved: if it stays within about 0.45 units of where
 * it was shooed for over 1 second, isShooStuck is raised for that frame.
 */
using UnityEngine;

[System.Serializable]
public class GooseShooer
{
    private Goose goose;

    private bool isMidShoo;
    private float timeShooStuck;
    private Vector3 lastShooPos;
    public bool isShooStuck;

    public ParticleSystem shooParticleSystem;

    /// <summary>
    /// Only set when Shoo is called with lockMovement, which locks for 0.2 seconds.
    /// </summary>
    public bool isLockingMovement { get {
            return Time.time < movementLockedUntilTime;
        } }
    public float movementLockedUntilTime;

    [Header("debug")]
    public bool logVerbose;

    public void Initialize(Goose goose)
    {
        this.goose = goose;
    }

    public void Shoo(GameObject shooer, bool showParticle = true)
    {
        // The direction runs from the shooer to the goose, so the goose is sent away from it;
        // ShooTowards uses the opposite sense.
        Vector3 shooDirection = goose.transform.position - shooer.transform.position;
        Shoo(shooDirection, showParticle);
    }

    public void ShooTowards(Vector3 position, bool showParticle = true)
    {
        Vector3 shooDirection = position - goose.transform.position;
        Shoo(shooDirection, showParticle);
    }
    public void Update()
    {
        // Reset every frame so the flag holds only on frames where the stuck condition is met.
        isShooStuck = false;
        if (isMidShoo)
        {
            timeShooStuck += Time.deltaTime;
            
            // 0.2 is a squared distance, about 0.45 units; moving farther ends the shoo and clears
            // the timer.
            if ((goose.transform.position - lastShooPos).sqrMagnitude > 0.2f)
            {
                isMidShoo = false;
                timeShooStuck = 0f;
                return;
            }

            if (timeShooStuck > 1f)
            {
                if (logVerbose) { Debug.Log(goose + " is shoo stuck!!"); }
                isShooStuck = true;
            }
        }
    }

    public void Shoo(Vector3 direction, bool showParticle = true, bool lockMovement = false)
    {
        if (showParticle) { shooParticleSystem.Play(); }
        if (goose.goosePoser.poserActive)
        {
            goose.goosePoser.Deactivate();
        }

        // Flattening keeps the goose upright when the shooer is above or below it.
        direction.y = 0f;
        goose.rb.MoveRotation(Quaternion.LookRotation(direction));
        goose.gooseEngine.SetTrigger(GooseAnimationParameters.justShooed);
        goose.mover.currentSpeed = 2.25f;
        goose.Drop();
        goose.newShoo = true;
        goose.gooseBeak.timeOfLastShoo = Time.time;

        // Each shoo resets the reference position but not timeShooStuck, so repeated shoos keep
        // adding to the same stuck time.
        lastShooPos = goose.transform.position;
        if (!isMidShoo)
        {
            isMidShoo = true;
        }

        if (lockMovement)
        {
            movementLockedUntilTime = Time.time + 0.2f;
        }
    }
}
