using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

/// Does the engine's part: loads the first scene (whose Loading loads the base scene) and runs
/// frames, feeding the input script to the Rewired stand-in's players. The game's log goes to the
/// console.
///
/// Script (a file named on the command line, or standard input), one step a line:
///   press ACTION [player]          button down for one frame, then up (runs 2 frames)
///   hold ACTION VALUE FRAMES [player]   action held at VALUE (-1..1) for FRAMES frames, then released
///   wait FRAMES                    runs frames with no input
///   mouse X Y                      moves the pointer to screen position X, Y (pixels from the bottom left), runs a frame
///   # comment
/// ACTION is a field name of RewiredConsts.Action (e.g. UIConfirm, Move_Y, Honk, Beak). MouseMove is
/// the pointer's button: press and hold give it on the mouse button that player's maps bind it to.
public static class Program
{
    public static int Main(string[] args)
    {
        string[] lines = args.Length > 0 ? File.ReadAllLines(args[0]) : Console.In.ReadToEnd().Split('\n');

        List<Action> steps = new List<Action>();
        for (int i = 0; i < lines.Length; i++)
        {
            string error;
            Action step = Parse(lines[i].Trim(), out error);
            if (error != null)
            {
                Console.Error.WriteLine("script line " + (i + 1) + ": " + error);
                return 2;
            }
            if (step != null)
            {
                string text = lines[i].Trim();
                steps.Add(() => { Console.WriteLine("> " + text + "   (frame " + Time.frameCount + ")"); step(); ShowGoose(); });
            }
        }

        string saveFolder = Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        BaseScene.Register();
        SceneManager.LoadScene(BaseScene.firstScene);
        Console.WriteLine("loaded the first scene, " + BaseScene.firstScene + "; open now: " + SceneManager.GetSceneAt(0).name + " (of " + SceneManager.sceneCount + ")");

        foreach (Action step in steps) step();

        Console.WriteLine("-- script done at frame " + Time.frameCount + " (" + Time.unscaledTime.ToString("0.00") + " s)");
        return 0;
    }

    static Action Parse(string line, out string error)
    {
        error = null;
        if (line.Length == 0 || line.StartsWith("#")) return null;
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        int frames, player = 0, actionId;
        float value;
        switch (words[0])
        {
            case "wait":
                if (words.Length != 2 || !int.TryParse(words[1], out frames)) { error = "expected: wait FRAMES"; return null; }
                return () => BaseScene.Frames(frames);
            case "press":
                if (words.Length < 2 || words.Length > 3) { error = "expected: press ACTION [player]"; return null; }
                if (!Action(words[1], out actionId, out error)) return null;
                if (words.Length == 3 && !int.TryParse(words[2], out player)) { error = "bad player: " + words[2]; return null; }
                if (actionId == RewiredConsts.Action.MouseMove) return () => { MouseButton(player, 1f, 1); MouseButton(player, 0f, 1); };
                return () => BaseScene.Press(actionId, player);
            case "hold":
                if (words.Length < 4 || words.Length > 5 || !float.TryParse(words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) || !int.TryParse(words[3], out frames))
                {
                    error = "expected: hold ACTION VALUE FRAMES [player]";
                    return null;
                }
                if (!Action(words[1], out actionId, out error)) return null;
                if (words.Length == 5 && !int.TryParse(words[4], out player)) { error = "bad player: " + words[4]; return null; }
                if (actionId == RewiredConsts.Action.MouseMove) return () => { MouseButton(player, value, frames); MouseButton(player, 0f, 1); };
                return () => BaseScene.Hold(actionId, value, frames, player);
            case "mouse":
                float x, y;
                if (words.Length != 3 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
                {
                    error = "expected: mouse X Y";
                    return null;
                }
                return () => { ReInput.controllers.Mouse.screenPosition = new Vector2(x, y); BaseScene.Frame(); };
            default:
                error = "unknown step '" + words[0] + "' (expected press, hold, mouse or wait)";
                return null;
        }
    }

    /// Sets the mouse button bound to MouseMove in the player's maps (on or off) for the given
    /// frames; with none bound, the action itself.
    static void MouseButton(int player, float value, int frames)
    {
        Player p = ReInput.players.GetPlayer(player);
        ActionElementMap bound = p.controllers.maps.GetFirstElementMapWithAction(ControllerType.Mouse, RewiredConsts.Action.MouseMove, false);
        if (bound != null) ReInput.controllers.Mouse.SetElement(bound.elementIdentifierId, value);
        else p.SetAxis(RewiredConsts.Action.MouseMove, value);
        BaseScene.Frames(frames);
    }

    /// Resolves an action name to its id through the fields of RewiredConsts.Action.
    static bool Action(string name, out int actionId, out string error)
    {
        FieldInfo field = typeof(RewiredConsts.Action).GetField(name, BindingFlags.Public | BindingFlags.Static);
        if (field == null || field.FieldType != typeof(int))
        {
            actionId = -1;
            error = "unknown action '" + name + "' (not a field of RewiredConsts.Action)";
            return false;
        }
        actionId = (int)field.GetRawConstantValue();
        error = null;
        return true;
    }

    static string lastGoose;

    /// Prints what the first goose is doing when it changed, read from the game's own state.
    static void ShowGoose()
    {
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        if (game == null || game.allGeese.Count == 0) return;
        Goose goose = game.allGeese[0];
        string state = !goose.isActiveAndEnabled ? "not in yet"
            : "at " + goose.transform.position + (goose.holder.holding ? ", holding " + goose.holder.holding.name : ", holding nothing");
        if (state != lastGoose) Console.WriteLine("  goose 1: " + state);
        lastGoose = state;
    }
}
