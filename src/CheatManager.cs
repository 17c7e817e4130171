/*
 * Lets the System player toggle all brains on and off with the rapture action, only while cheats
 * are allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class CheatManager : MonoBehaviour
{
    private IList<Player> players;
    private Player systemPlayer;
    void Start()
    {
        players = ReInput.players.GetPlayers(false);
        // Looked up by name, so the Rewired setup must have a player called System.
        systemPlayer = ReInput.players.GetPlayer("System");
    }

    void Update()
    {
        if (!GameSettings.currentSettings.allowCheats)
            return;

        if (systemPlayer.GetButtonDown(RewiredConsts.Action.rapture))
        {
            Rapture();
        }
    }

    public static void Rapture()
    {
        // Checked again here because Rapture is public and static, so it can be called without
        // going through Update.
        if (!GameSettings.currentSettings.allowCheats)
            return;
        // The first brain's active state decides the result: every brain is set to its opposite,
        // which needs at least one brain in the list.
        bool activeState = GameCollections.Instance.allBrains[0].gameObject.activeSelf;
        foreach (Brain b in GameCollections.Instance.allBrains)
            b.gameObject.SetActive(!activeState);
    }
}
