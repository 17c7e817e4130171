//not sure if there's a better place for this
public enum LightBarColor
{
    /// <summary>
    /// Controller light bar colours; goose B has its own orange.
    /// </summary>
    LightBarBlue,
    LightBarOrange,
    LightBarOrangeGooseB,
    LightBarWhite
}
