/*
 * Declares every goal as static data. The order of data fixes the order in which GoalManager
 * builds, lists and replays Goals, and its length is the total that Goal100Awarder counts against.
 * Each GoalInfo gives the goal's name, its localization key, its area, optional extra text with
 * sub-goal names, and how many awards in its area reveal it. The name also serves as the save key
 * and as the suffix of the goal's award- and unhide- switch events.
 */
using UnityEngine;

public static class GoalNames
{
    /// <summary>
    /// 52 entries: 7 Garden, 7 Shops, 7 Backyards, 8 Pub, 3 Finale, 7 Extra0, 8 Extra1, 4 Extra2
    /// and 1 Extra3.
    /// </summary>
    public static GoalInfo[] data = new GoalInfo[]{
        //garden
        new GoalInfo("goalGarden", "GOAL_GARDEN", GoalListArea.Garden),
        new GoalInfo("goalWet", "GOAL_WET", GoalListArea.Garden),
        new GoalInfo("goalKeys", "GOAL_KEYS", GoalListArea.Garden),
        new GoalInfo("goalHat", "GOAL_HAT", GoalListArea.Garden),
        new GoalInfo("goalRake", "GOAL_RAKE", GoalListArea.Garden),
        new GoalInfo("goalPicnic", "GOAL_PICNIC", GoalListArea.Garden, "GOAL_PICNICEXTRA",new string[]{"subGoalSandwich", "subGoalApple", "subGoalPumpkin", "subGoalCarrot", "subGoalJam", "subGoalThermos", "subGoalRadio", "subGoalBasket"}), 
        new GoalInfo("goalHammering", "GOAL_HAMMERING", GoalListArea.Garden, unlocksAfter:5),
        //shops
        new GoalInfo("goalBroom", "GOAL_BROOM", GoalListArea.Shops),
        new GoalInfo("goalPhonebooth", "GOAL_PHONEBOOTH", GoalListArea.Shops),
        new GoalInfo("goalWrongGlasses", "GOAL_WRONGGLASSES", GoalListArea.Shops),
        new GoalInfo("goalBuyBack", "GOAL_BUYBACK", GoalListArea.Shops),
        new GoalInfo("goalGetInShop", "GOAL_GETINSHOP", GoalListArea.Shops),
        new GoalInfo("goalShopping", "GOAL_SHOPPING", GoalListArea.Shops, "GOAL_SHOPPINGEXTRA", new string[]{"subGoalToothbrush", "subGoalToiletPaper", "subGoalHairbrush", "subGoalTinCans", "subGoalCleaners", "subGoalFruitNVeg"}), 
        new GoalInfo("goalGarage", "GOAL_GARAGE", GoalListArea.Shops, unlocksAfter:5),
        //backyards
        new GoalInfo("goalBreakVase", "GOAL_BREAKVASE", GoalListArea.Backyards),
        new GoalInfo("goalDressStatue", "GOAL_DRESSSTATUE", GoalListArea.Backyards),
        new GoalInfo("goalBell", "GOAL_BELL", GoalListArea.Backyards),
        new GoalInfo("goalRibbon", "GOAL_RIBBON", GoalListArea.Backyards),
        new GoalInfo("goalBarefoot", "GOAL_BAREFOOT", GoalListArea.Backyards),
        new GoalInfo("goalWashing", "GOAL_WASHING", GoalListArea.Backyards, "GOAL_WASHINGEXTRA", new string[]{"subGoalBra", "subGoalSocks", "subGoalSlippers", "subGoalSoap"}),
        new GoalInfo("goalPrune", "GOAL_PRUNE", GoalListArea.Backyards, unlocksAfter:5),
        //pub
        new GoalInfo("goalIntoPub", "GOAL_INTOPUB", GoalListArea.Pub),
        new GoalInfo("goalOldMan1", "GOAL_OLDMAN1", GoalListArea.Pub),
        new GoalInfo("goalBoat", "GOAL_BOAT", GoalListArea.Pub),
        new GoalInfo("goalOldMan2", "GOAL_OLDMAN2", GoalListArea.Pub),
        new GoalInfo("goalFlower", "GOAL_FLOWER", GoalListArea.Pub),
        new GoalInfo("goalPintGlass", "GOAL_PINTGLASS", GoalListArea.Pub),
        new GoalInfo("goalSetTable", "GOAL_SETTABLE", GoalListArea.Pub, "GOAL_SETTABLEEXTRA", new string[]{"subGoalKnife", "subGoalFork", "subGoalPlate", "subGoalPepper", "subGoalCandle"}),
        new GoalInfo("goalBucket", "GOAL_BUCKET", GoalListArea.Pub, unlocksAfter:6),
        //finale
        new GoalInfo("goalModelVillage", "GOAL_MODELVILLAGE", GoalListArea.Finale ),
        new GoalInfo("goalStealBell", "GOAL_STEALBELL", GoalListArea.Finale ),
        new GoalInfo("goalFinale", "GOAL_FINALE", GoalListArea.Finale , unlocksAfter:2 ),
        //secret menu for gamers
        new GoalInfo("goalLockout", "GOAL_LOCKOUT", GoalListArea.Extra0),
        new GoalInfo("goalCabbage", "GOAL_CABBAGE", GoalListArea.Extra0), 
        new GoalInfo("goalPuddle", "GOAL_PUDDLE", GoalListArea.Extra0),
        new GoalInfo("goalScales", "GOAL_SCALES", GoalListArea.Extra0),
        new GoalInfo("goalUmbrella", "GOAL_UMBRELLA", GoalListArea.Extra0),
        new GoalInfo("goalBuyBack2", "GOAL_BUYBACK2", GoalListArea.Extra0),
        new GoalInfo("goalFlowers", "GOAL_FLOWERS", GoalListArea.Extra0, "GOAL_FLOWERSEXTRA", new string[]{"subGoalTulip", "subGoalLily", "subGoalRose", "subGoalDaisy", "subGoalFinaleFlower"}),
        new GoalInfo("goalWimpGarage", "GOAL_WIMPGARAGE", GoalListArea.Extra1),
        new GoalInfo("goalCatch", "GOAL_CATCH", GoalListArea.Extra1),
        new GoalInfo("goalThrownGoose", "GOAL_THROWNGOOSE", GoalListArea.Extra1),
        new GoalInfo("goalBust2", "GOAL_BUST2", GoalListArea.Extra1),
        new GoalInfo("goalFootball", "GOAL_FOOTBALL", GoalListArea.Extra1),
        new GoalInfo("goalBoatBridge", "GOAL_BOATBRIDGE", GoalListArea.Extra1),
        new GoalInfo("goalPerformRibbon", "GOAL_PERFORMRIBBON", GoalListArea.Extra1),
        new GoalInfo("goalOldManHat", "GOAL_OLDMANHAT", GoalListArea.Extra1),
        new GoalInfo("goalSpeedyGarden", "GOAL_SPEEDYGARDEN", GoalListArea.Extra2),
        new GoalInfo("goalSpeedyShops", "GOAL_SPEEDYSHOPS", GoalListArea.Extra2),
        new GoalInfo("goalSpeedyBackyards", "GOAL_SPEEDYBACKYARDS", GoalListArea.Extra2),
        new GoalInfo("goalSpeedyPub", "GOAL_SPEEDYPUB", GoalListArea.Extra2),
        new GoalInfo("goal100", "GOAL_100", GoalListArea.Extra3)
        };  

}

/// <summary>
/// A value type, so each Goal holds its own copy; startsHidden and isExtraChallenge are computed
/// from the stored fields on every read.
/// </summary>
public struct GoalInfo
{
    /// <summary>
    /// Used as the save-game bool key, as the AchievementAwarder simple-mapping key and as the
    /// suffix of this goal's switch events.
    /// </summary>
    public string goalName;
    public string stringTableKey;
    /// <summary>
    /// Null when the goal has no extra line. Otherwise its localized text wraps each sub-goal in a
    /// pair of ~~ markers, matched in order to subGoalNames.
    /// </summary>
    public string stringTableKeyExtra;
    public GoalListArea goalList; 
    /// <summary>
    /// Empty rather than null for goals built with the short constructor.
    /// </summary>
    public string[] subGoalNames;
    /// <summary>
    /// Number of awarded goals in the same area needed to reveal this goal; 0 means visible from
    /// the start. goalBucket's 6 needs six of the other seven Pub goals, and goalFinale's 2 needs
    /// both goalModelVillage and goalStealBell while it is itself unawarded.
    /// </summary>
    public int unlocksAfter;
    

    /// <summary>
    /// Any positive unlocksAfter makes the goal start hidden.
    /// </summary>
    public bool startsHidden{get{return unlocksAfter > 0;}}
    public bool isExtraChallenge{get{return GoalManager.AreaIsExtra(goalList);}}

    /// <summary>
    /// Short form for goals without sub-goals: there is no extra key and the sub-goal array is
    /// empty.
    /// </summary>
    public GoalInfo(string goalName, string stringTableKey, GoalListArea goalList, int unlocksAfter = 0)
    {
        this.goalName            = goalName;
        this.stringTableKey      = stringTableKey;
        this.goalList            = goalList;
        this.stringTableKeyExtra = null;
        this.subGoalNames        = new string[0];
        this.unlocksAfter        = unlocksAfter;
    }

    public GoalInfo(string goalName, string stringTableKey, GoalListArea goalList, string stringTableKeyExtra, string[] subGoalNames, int unlocksAfter = 0)
    {
        this.goalName            = goalName;
        this.stringTableKey      = stringTableKey;
        this.goalList            = goalList;
        this.stringTableKeyExtra = stringTableKeyExtra;
        // The array reference is stored as passed, so the caller's array is shared rather than
        // copied.
        this.subGoalNames        = subGoalNames;
        this.unlocksAfter        = unlocksAfter;
    }
    
}
