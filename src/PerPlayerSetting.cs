/// <summary>
/// Holds one player's four toggle settings, each built by Initialize from its setting key, the
/// argument 0 and the player number. Initialize must run before Reapply or any property read,
/// because the properties are null until then. Reapply loads and then applies each setting in turn.
/// Each IsToggle property is true only when its setting's Value is exactly 1, and FlapIsToggle
/// reads WingsToggle.
/// </summary>
public class PerPlayerSetting 
{
	public void Initialize(int playerNumber)
	{
	    RunToggle = new ToggleSetting("SETTING_RUN_TOGGLE", 0, playerNumber);
	    BendToggle = new ToggleSetting("SETTING_BEND_TOGGLE", 0, playerNumber);
	    WingsToggle = new ToggleSetting("SETTING_WINGS_TOGGLE", 0, playerNumber);
	    ZoomToggle = new ToggleSetting("SETTING_ZOOM_TOGGLE",0, playerNumber);
	}

    public void Reapply()
    {
        RunToggle.Load();
        RunToggle.Apply();

        BendToggle.Load();
        BendToggle.Apply();

        WingsToggle.Load();
        WingsToggle.Apply();

        ZoomToggle.Load();
        ZoomToggle.Apply();
    }

    public ToggleSetting RunToggle { get; set; }
    public ToggleSetting BendToggle { get; set; }
    public ToggleSetting WingsToggle { get; set; }

    public ToggleSetting  ZoomToggle { get; set; }    

    public bool BendIsToggle
    {
        get { return BendToggle.Value == 1; }
    }


    public bool RunIsToggle
    {
        get { return RunToggle.Value == 1; }

    }

    public bool FlapIsToggle
    {
        get { return WingsToggle.Value == 1; }
    }

    public bool ZoomIsToggle
    {
        get { return ZoomToggle.Value == 1; }
    }
}
