/*
 * Holds the scene asset paths for each SceneSet. GetScenes builds the ordered list for the set
 * chosen in GameSettings, with the base scene optionally placed first. The four demo lists share
 * the same static scenes, and each adds one different dynamic scene. The combined world is a
 * single scene.
 */
using UnityEngine;

public class SceneList
{
    #region Constants
    public enum SceneSet { All, GardenDemo, ShopDemo, BackyardDemo, PubDemo, CombinedWorld }

    /// <summary>
    /// Appears in no world list. GetScenes inserts it at index 0 when includeBase is true.
    /// </summary>
    public static string baseScene = @"Assets/Scenes/base.unity";
    public static string mainScene = @"Assets/Scenes/main.unity";

    /// <summary>
    /// Holds only main.unity. It is also the fallback when an unknown SceneSet value is passed.
    /// </summary>
    public static string[] allScenes =
    {
        @"Assets/Scenes/main.unity",
    };

    /// <summary>
    /// Differs from the other demo lists only by gardenDynamic. Shop adds highStreetDynamic,
    /// Backyard adds backyardsDynamic and Pub adds pubDynamic.
    /// </summary>
    public static string[] gardenDemoScenes =
    {
        @"Assets/Scenes/main.unity",
        @"Assets/Scenes/parkStatic.unity",
        @"Assets/Scenes/gardenStatic.unity",
        @"Assets/Scenes/gardenDynamic.unity",
        @"Assets/Scenes/highStreetStatic.unity",      
        @"Assets/Scenes/backyardsStatic.unity",        
        @"Assets/Scenes/pubStatic.unity",
        @"Assets/Scenes/finaleStatic.unity",
        @"Assets/Scenes/introStatic.unity",
        @"Assets/Scenes/overworldStatic.unity",
    };

    public static string[] shopDemoScenes =
    {
        @"Assets/Scenes/main.unity",
        @"Assets/Scenes/parkStatic.unity",
        @"Assets/Scenes/gardenStatic.unity",
        @"Assets/Scenes/highStreetStatic.unity",
        @"Assets/Scenes/highStreetDynamic.unity",
        @"Assets/Scenes/backyardsStatic.unity",
        @"Assets/Scenes/pubStatic.unity",
        @"Assets/Scenes/finaleStatic.unity",
        @"Assets/Scenes/introStatic.unity",
        @"Assets/Scenes/overworldStatic.unity",
    };

    public static string[] backyardDemoScenes =
    {
        @"Assets/Scenes/main.unity",                
        
        // Park
        @"Assets/Scenes/parkStatic.unity",
        
        // Garden
        @"Assets/Scenes/gardenStatic.unity",
        
        // High St
        @"Assets/Scenes/highStreetStatic.unity",
        // backyards
        @"Assets/Scenes/backyardsStatic.unity",
        @"Assets/Scenes/backyardsDynamic.unity",
        // pub
        @"Assets/Scenes/pubStatic.unity",
        
        // Finale
        @"Assets/Scenes/finaleStatic.unity",
        // Intro
        @"Assets/Scenes/introStatic.unity",
        // Overworld
        @"Assets/Scenes/overworldStatic.unity",
    };

    public static string[] pubDemoScenes =
    {
        @"Assets/Scenes/main.unity",
        @"Assets/Scenes/parkStatic.unity",
        @"Assets/Scenes/gardenStatic.unity",
        @"Assets/Scenes/highStreetStatic.unity",
        @"Assets/Scenes/backyardsStatic.unity",
        @"Assets/Scenes/pubStatic.unity",
        @"Assets/Scenes/pubDynamic.unity",
        @"Assets/Scenes/finaleStatic.unity",
        @"Assets/Scenes/introStatic.unity",
        @"Assets/Scenes/overworldStatic.unity",
    };

    /// <summary>
    /// combinedWorld returns element 0 of this array, so that element must stay the combined world
    /// scene.
    /// </summary>
    public static string[] combinedWorldScenes =
    {
        @"Assets/Scenes/combinedWorld.unity",
    };

    /// <summary>
    /// Returns the static arrays themselves. A caller that writes into the result changes the table
    /// for every later caller.
    /// </summary>
    public static string[] GetWorldScenes (SceneSet set) {
        switch (set) {
            case SceneSet.All:
                return allScenes;
            case SceneSet.GardenDemo:
                return gardenDemoScenes;
            case SceneSet.ShopDemo:
                return shopDemoScenes;
            case SceneSet.BackyardDemo:
                return backyardDemoScenes;
            case SceneSet.PubDemo:
                return pubDemoScenes;
            case SceneSet.CombinedWorld:
                return combinedWorldScenes;
            // Reached only by a SceneSet value that is cast from an int outside the enum. It logs
            // a warning and falls back to allScenes.
            default:
                Debug.LogWarning ("error trying to get scene list");
                return allScenes;
        }
    }

    public static string combinedWorld {
        get {
            return combinedWorldScenes [0];
        }
    }
    #endregion

    #region Funcs
    /// <summary>
    /// Worked example: PubDemo with includeBase gives 10 world scenes plus 1 base scene, so 11
    /// slots. The base scene goes to index 0, and the world scenes are copied from 11 − 10 = 1.
    /// Without the base, the copy starts at 0.
    /// </summary>
    public static string[] GetScenes (GameSettings gameSettings, bool includeBase = true) {

        var worldScenes = GetWorldScenes(gameSettings.sceneSet);
        var baseSceneLength = includeBase ? 1 : 0;
        var sceneCount = worldScenes.Length + baseSceneLength;
        // This local array hides the static field of the same name.
        var allScenes = new string[sceneCount];
        if (includeBase) {
            allScenes[0] = SceneList.baseScene;
        }
        worldScenes.CopyTo(allScenes, allScenes.Length - worldScenes.Length);

        return allScenes;
    }
    #endregion
}
