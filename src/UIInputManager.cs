/*
 * Polls every Rewired player each frame and turns menu input into events that IMenuScreen handlers
 * join through Subscribe and Unsubscribe. Each player has a stick-ready flag. After
 * DemandStickIsCleared, stick directions are ignored until the stick is freshly pushed, while
 * D-pad and buttons still work. Players marked by inputBlacklist are skipped before any event
 * fires. Update needs Start to have filled players and the flag array.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class UIInputManager : MonoBehaviour
{
    
    /// <summary>
    /// Filled in Start by GetPlayers(false), which leaves out Rewired's system player. Its indexes
    /// match stickIsReadys and the blacklist.
    /// </summary>
    private IList<Player> players;
    
    private bool[] stickIsReadys;

    // Menu input block
    public InputBlacklist inputBlacklist;

    #region Static ========================================================
    private static UIInputManager instance_;
    /// <summary>
    /// Awake sets the instance. Before that, the getter searches the scene and can return null,
    /// which Subscribe and Unsubscribe check for.
    /// </summary>
    public static UIInputManager instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = FindObjectOfType<UIInputManager>();
            }
            return instance_;
        }
    }
    public static Player currentMenuPlayer;
    #endregion

    #region Events ========================================================
    public delegate void UIInputEvent();
    public UIInputEvent onLeft;
    public UIInputEvent onRight;
    public UIInputEvent onUp;
    public UIInputEvent onDown;
    public UIInputEvent onAccept;
    public UIInputEvent onBack;
    public UIInputEvent onTertiary;
    public UIInputEvent onPause;
    public UIInputEvent onGoals;
    public UIInputEvent onEsc;
    #endregion

    public void Awake()
    {
        instance_ = this;        
    }

    public void Start()
    {
        players = ReInput.players.GetPlayers(false);
        inputBlacklist = new InputBlacklist(players.Count, 0.5f);
        // All flags start false, so stick directions are ignored until each stick is first pushed.
        stickIsReadys = new bool[players.Count];
    }

    public static void DemandStickIsCleared()
    {
        // The if has no braces and guards only the loop.
        if (instance != null && instance.stickIsReadys != null)
        for (var i = 0; i < instance.stickIsReadys.Length; i++)
        {
            instance.stickIsReadys[i] = false;
        }
    }

    public void Update()
    {
        for (var i = 0; i < players.Count; i++)
        {
            Player player = players[i];

            // Readiness is updated before the blacklist check, so a blacklisted player's stick can
            // still become ready.
            if (!stickIsReadys[i])
            {
                // stick becomes ready again once it is freshly pushed
                if (player.GetButtonDown(RewiredConsts.Action.UIStickY))    stickIsReadys[i] = true;
                if (player.GetNegativeButtonDown(RewiredConsts.Action.UIStickY))    stickIsReadys[i] = true;
                if (player.GetButtonDown(RewiredConsts.Action.UIStickX))    stickIsReadys[i] = true;
                if (player.GetNegativeButtonDown(RewiredConsts.Action.UIStickX))    stickIsReadys[i] = true;
            }

            // check focus stealing player states before taking inputs
            if (inputBlacklist.IsBlacklisted(i))
                continue;            
            
            // GetButtonRepeating fires on the first press and repeats while held. Several players
            // can fire the same event in one frame.
            if (stickIsReadys[i])
            {
                if (player.GetButtonRepeating(RewiredConsts.Action.UIStickY)) Up();
                if (player.GetNegativeButtonRepeating(RewiredConsts.Action.UIStickY)) Down();
                if (player.GetButtonRepeating(RewiredConsts.Action.UIStickX)) Right();
                if (player.GetNegativeButtonRepeating(RewiredConsts.Action.UIStickX)) Left();
            }
            if (player.GetButtonRepeating(RewiredConsts.Action.DPadUp)) Up();
            if (player.GetButtonRepeating(RewiredConsts.Action.DPadDown)) Down();

            if (player.GetButtonRepeating(RewiredConsts.Action.DPadLeft)) Left();
            if (player.GetButtonRepeating(RewiredConsts.Action.DPadRight)) Right();

            // Buttons use GetButtonDown, so each press fires once.
            if (player.GetButtonDown(RewiredConsts.Action.UIBack)) Back();
            if (player.GetButtonDown(RewiredConsts.Action.UIConfirm)) Accept();
            if (player.GetButtonDown(RewiredConsts.Action.UITertiary)) Tertiary();
            if (player.GetButtonDown(RewiredConsts.Action.pause)) Pause();
            if (player.GetButtonDown(RewiredConsts.Action.goals)) Goals();
            if (player.GetButtonDown(RewiredConsts.Action.Esc)) Esc();
            
        }
    }

    /// <summary>
    /// Returns the first matching player in list order, or null if no player pressed the action
    /// this frame.
    /// </summary>
    public static Player FindPlayerWhoDidButtonDown(int actionId)
    {
        foreach (var player in instance.players)
        {
            if (player.GetButtonDown(actionId))
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// If nobody pressed the action, nothing changes. Otherwise every other player is blacklisted
    /// with the -1f argument, and the one who pressed becomes currentMenuPlayer.
    /// </summary>
    public static void SetUIPlayerBasedOnAction(int actionId)
    {
        var playerWhoJoined = FindPlayerWhoDidButtonDown(actionId);
        if (playerWhoJoined != null)
        {
            instance.inputBlacklist.SetBlacklistForOthers(playerWhoJoined.id, -1f);
            currentMenuPlayer = playerWhoJoined;
        }
    }

    /// <summary>
    /// True as soon as any player holds the action, whether or not that player is blacklisted.
    /// </summary>
    public static bool AnyHodlingAction(int action) {
        for (var i = 0; i < instance.players.Count; i++) {
            if (instance.players[i].GetButton(action)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Delegates combine, so subscribing the same screen twice calls its handlers twice. Each
    /// Unsubscribe removes one copy.
    /// </summary>
    public static void Subscribe(IMenuScreen screen)
    {
        if (instance == null)
            return;
        instance.onLeft += screen.Left;
        instance.onRight += screen.Right;
        instance.onUp += screen.Up;
        instance.onDown += screen.Down;
        instance.onAccept += screen.Accept;
        instance.onBack += screen.Back;
        instance.onTertiary += screen.Tertiary;
        instance.onPause += screen.Pause;
        instance.onGoals += screen.Goals;
        instance.onEsc += screen.Esc;
    }

    public static void Unsubscribe(IMenuScreen screen)
    {
        if (instance == null)
            return;
        instance.onLeft -= screen.Left;
        instance.onRight -= screen.Right;
        instance.onUp -= screen.Up;
        instance.onDown -= screen.Down;
        instance.onAccept -= screen.Accept;
        instance.onBack -= screen.Back;
        instance.onTertiary -= screen.Tertiary;
        instance.onPause -= screen.Pause;
        instance.onGoals -= screen.Goals;
        instance.onEsc -= screen.Esc;
    }

    private void Left()
    {
        // Calling a null delegate throws, so each event is invoked only if it has subscribers.
        if (onLeft != null)
        {
            onLeft();
        }
    }

    private void Right()
    {
        if (onRight != null)
        {
            onRight();
        }
    }

    private void Up()
    {
        if (onUp != null)
        {
            onUp();
        }
    }

    private void Down()
    {
        if (onDown != null)
        {
            onDown();
        }
    }

    private void Accept()
    {
        if (onAccept != null)
        {
            onAccept();
        }
    }

    private void Back()
    {
        if (onBack != null)
        {
            onBack();
        }
    }

    private void Tertiary()
    {
        if (onTertiary != null)
        {
            onTertiary();
        }
    }

    private void Pause()
    {
        if (onPause != null)
        {
            onPause();
        }
    }

    private void Goals()
    {
        if (onGoals != null)
        {
            onGoals();
        }
    }

    private void Esc()
    {
        if (onEsc != null)
        {
            onEsc();
        }
    }
}
