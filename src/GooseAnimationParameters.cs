using UnityEngine;

/* GooseAnimationParameters
 * 
 * This class is used to store all of the path names of the parameters within the goose animator.
 */

public class GooseAnimationParameters
{
    /// <summary>
    /// These strings must match the animator parameter names exactly; a mismatch makes the setters
    /// on the animator silently fail. The velocity names are lowercase, unlike the rest.
    /// </summary>
    public static string walkSpeed = "WalkSpeed";
    public static string sneakTrigger = "SneakTrigger";
    public static string wingsAmount = "WingsAmount";
    public static string justShooed = "JustShooed";
    public static string justBeaked = "JustBeaked";
    public static string mouthOpenness = "MouthOpenness";
    public static string inWater = "InWater";
    public static string isDragging = "IsDragging";
    public static string dragVelX = "DragVelX";
    public static string dragVelZ = "DragVelZ";
    public static string velX = "velX";
    public static string velZ = "velZ";
    public static string velZPositive = "velZPositive";
    public static string runningness = "Runningness";
    public static string swimmingness = "Swimmingness";
    public static string wingsBool = "WingsBool";
}
