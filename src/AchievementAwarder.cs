/*
 * Turns goal awards into platform achievement unlocks. Initialize fills two lookup tables and
 * subscribes OnAward to GoalManager's onAward, so GoalManager.instance must already resolve when
 * it runs. GoalManager calls Initialize at the end of Start, after saved goals are replayed, so
 * awards restored from the save do not reach it. Each award is checked against both tables
 * independently, so one goal can unlock two achievements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

[Serializable]
public class AchievementAwarder
{
    [Header("debug")]
    public bool logVerbose = false;
    /// <summary>
    /// Keyed by goalName; a goal whose name is not a key unlocks nothing through this table.
    /// </summary>
    Dictionary<string, Achievement> simpleMappings;
    /// <summary>
    /// Only the four main areas are keys, so TryGetValue fails for Finale and every Extra area and
    /// those areas have no completion achievement.
    /// </summary>
    Dictionary<GoalListArea, Achievement> areaMappings;

    public void Initialize()
    {
        // Both tables are rebuilt from scratch, and Add throws on a duplicate key, so each goal
        // name and area may appear only once.
        areaMappings = new Dictionary<GoalListArea, Achievement>();
        areaMappings.Add(GoalListArea.Garden, Achievement.ACH_GARDEN);
        areaMappings.Add(GoalListArea.Shops, Achievement.ACH_SHOPS);
        areaMappings.Add(GoalListArea.Backyards, Achievement.ACH_BACKYARD);
        areaMappings.Add(GoalListArea.Pub, Achievement.ACH_PUB);

        simpleMappings = new Dictionary<string, Achievement>();
        simpleMappings.Add("goalFinale", Achievement.ACH_THANK_YOU);
        simpleMappings.Add("goalLockout", Achievement.ACH_NASTY);
        simpleMappings.Add("goalCabbage", Achievement.ACH_YUMMY);
        simpleMappings.Add("goalPuddle", Achievement.ACH_GHASTLY);
        simpleMappings.Add("goalScales", Achievement.ACH_NOISY);
        simpleMappings.Add("goalUmbrella", Achievement.ACH_UNLUCKY);
        simpleMappings.Add("goalBuyBack2", Achievement.ACH_DEVIOUS);
        simpleMappings.Add("goalFlowers", Achievement.ACH_BEAUTIFUL);
        simpleMappings.Add("goalWimpGarage", Achievement.ACH_DREADFUL);
        simpleMappings.Add("goalCatch", Achievement.ACH_CAREFUL);
        simpleMappings.Add("goalThrownGoose", Achievement.ACH_INTREPID);
        simpleMappings.Add("goalBust2", Achievement.ACH_PRETTY);
        simpleMappings.Add("goalFootball", Achievement.ACH_NIMBLE);
        simpleMappings.Add("goalBoatBridge", Achievement.ACH_LOVELY);
        simpleMappings.Add("goalPerformRibbon", Achievement.ACH_ELEGANT);
        simpleMappings.Add("goalOldManHat", Achievement.ACH_CHEEKY);
        simpleMappings.Add("goalSpeedyGarden", Achievement.ACH_SPEEDY_GARDEN);
        simpleMappings.Add("goalSpeedyShops", Achievement.ACH_SPEEDY_SHOPS);
        simpleMappings.Add("goalSpeedyBackyards", Achievement.ACH_SPEEDY_BACKYARDS);
        simpleMappings.Add("goalSpeedyPub", Achievement.ACH_SPEEDY_PUB);
        simpleMappings.Add("goal100", Achievement.ACH_SECRET_PRIZE);
        GoalManager.instance.onAward += OnAward;
    }

    void OnAward(Goal goal)
    {
        string goalName = goal.goalInfo.goalName;
        if(logVerbose){     Debug.Log("achievement awarder is processing goal: " + goalName);}
        

        Achievement newAchievement;
        GoalListArea list = goal.goalInfo.goalList;
        // Goal.SetToAwarded sets awarded before raising onAward, so the goal being processed is
        // already counted. For example, awarding the last of Garden's seven goals makes
        // NumberUnawardedInArea(Garden) 0 and unlocks ACH_GARDEN. Any later award or reaward in a
        // finished area passes this test again.
        bool awardingByArea = areaMappings.TryGetValue(list, out newAchievement) && GoalManager.instance.NumberUnawardedInArea(list) == 0;
        if(awardingByArea)
        {
            if(logVerbose){Debug.Log("awarder is awarding via area mapping " + newAchievement);}
             AchievementManager.achievementSystem.UnlockAchievement(newAchievement);
        }
       

        // newAchievement is reused here; the area result has already been sent, so it can be
        // overwritten.
        bool awardingBySimple = simpleMappings.TryGetValue(goalName, out newAchievement);
        if(awardingBySimple)
        {
            if(logVerbose){Debug.Log("awarder is awarding via simple mapping " + newAchievement);}
            AchievementManager.achievementSystem.UnlockAchievement(newAchievement);
        }
    }



}
