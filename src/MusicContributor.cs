/// <summary>
/// Something in the world that asks the MusicMachine for a mood. Owners create one with new, set
/// its interest (or call UpdateAsGoose / UpdateAsBrain each frame) and call OnDestroy when they go.
/// </summary>
public class MusicContributor
{
    /// <summary>
    /// The mood asked for, or MusicInterest.nil for none.
    /// </summary>
    public MusicMood? interest = MusicInterest.nil;
    /// <summary>
    /// A forced contributor overrides every other, e.g. a radio silencing the music nearby.
    /// </summary>
    public bool forceMyMood;
    /// <summary>
    /// When set, the interest counts only while the goose is in a music zone of specificArea.
    /// </summary>
    public bool hasSpecificArea;
    public GoalListArea specificArea;

    public MusicContributor()
    {
        MusicMachine.contributors.Add(this);
    }

    /// <summary>
    /// A sneaking goose asks for tense, low energy music; otherwise it asks for nothing.
    /// </summary>
    public void UpdateAsGoose(Goose goose)
    {
        interest = goose.isSneaking ? MusicMood.LowEnergy : MusicInterest.nil;
    }

    /// <summary>
    /// A person chasing the goose asks for high energy; a job with its own mood asks for that.
    /// </summary>
    public void UpdateAsBrain(Brain brain)
    {
        MusicMood jobMood;
        if (brain.currentState == brain.brainStates.chaseState)
        {
            interest = MusicMood.HighEnergy;
        }
        else if (brain.body.jobDoer.HasCustomMusicMood(out jobMood))
        {
            interest = jobMood;
        }
        else
        {
            interest = MusicInterest.nil;
        }
    }

    public void OnDestroy()
    {
        MusicMachine.contributors.Remove(this);
    }
}
