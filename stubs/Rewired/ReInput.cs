// Stand-in for the Rewired input library's ReInput (players, controllers, mapping, events): not Rewired.
// It is ready once the scene's Input Manager has started it with the game's input setup: the players
// (each with its default maps), the actions and their behaviours, the map categories, the layouts and
// the maps; a keyboard and a mouse are plugged in.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public const int SystemPlayerId = 9999999;

        static bool ready;
        static InputManager setup;
        internal static readonly Dictionary<int, InputAction> actions = new Dictionary<int, InputAction>();
        internal static readonly List<InputBehavior> behaviors = new List<InputBehavior>();
        internal static readonly List<InputMapper> runningMappers = new List<InputMapper>();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action InitializedEvent;
        public static event Action PreShutDownEvent;

        public static PlayerHelper players { get; private set; }
        public static ControllerHelper controllers { get; private set; }
        public static MappingHelper mapping { get; private set; }

        public static bool isReady { get { return ready; } }

        static ReInput()
        {
            players = new PlayerHelper();
            controllers = new ControllerHelper();
            mapping = new MappingHelper();
            controllers.Reset();
        }

        // Stand-in only: the library as a new process starts it: not ready (no Input Manager has woken),
        // no players, no joysticks, no event listeners. Tests call it to start clean.
        public static void Reset()
        {
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            InitializedEvent = null;
            PreShutDownEvent = null;
            controllers.ClearListeners();
            ready = false;
            setup = null;
            Build();
        }

        // The Input Manager hands in its setup as it wakes.
        internal static void Initialize(InputManager manager)
        {
            setup = manager;
            ready = true;
            Build();
            if (InitializedEvent != null) InitializedEvent();
        }

        static void Build()
        {
            runningMappers.Clear();
            actions.Clear();
            behaviors.Clear();
            if (setup != null)
            {
                foreach (InputAction action in setup.actions) actions[action.id] = action;
                behaviors.AddRange(setup.behaviors);
            }
            controllers.Reset();
            players.Reset();
        }

        internal static InputManager.MapDefinition[] mapDefinitions
        {
            get { return setup != null ? setup.maps : new InputManager.MapDefinition[0]; }
        }

        internal static int CategoryId(string name)
        {
            if (setup == null) return -1;
            foreach (InputManager.MapCategory category in setup.mapCategories)
            {
                if (string.Equals(category.name, name, StringComparison.OrdinalIgnoreCase)) return category.id;
            }
            return -1;
        }

        internal static int LayoutId(ControllerType type, string name)
        {
            if (setup == null) return -1;
            foreach (InputManager.Layout layout in setup.layouts)
            {
                if (layout.controllerType == type && string.Equals(layout.name, name, StringComparison.OrdinalIgnoreCase)) return layout.id;
            }
            return -1;
        }

        internal static int ActionId(string name)
        {
            foreach (InputAction action in actions.Values)
            {
                if (action.name == name) return action.id;
            }
            return -1;
        }

        internal static void RaiseConnected(Controller controller)
        {
            if (ControllerConnectedEvent != null) ControllerConnectedEvent(new ControllerStatusChangedEventArgs(controller));
        }

        public sealed class PlayerHelper
        {
            readonly List<Player> all = new List<Player>();

            internal void Reset()
            {
                all.Clear();
                if (setup == null) return;
                foreach (InputManager.PlayerDefinition definition in setup.players)
                {
                    Player player = new Player(definition.id, definition.name, definition.defaultMaps);
                    all.Add(player);
                    player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
                    player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
                    if (definition.assignKeyboard) player.controllers.AddController(controllers.Keyboard, false);
                    if (definition.assignMouse) player.controllers.AddController(controllers.Mouse, false);
                }
            }

            public int playerCount { get { return all.FindAll(p => p.id != SystemPlayerId).Count; } }

            public Player GetPlayer(int playerId)
            {
                foreach (Player player in all)
                {
                    if (player.id == playerId) return player;
                }
                return null;
            }

            public Player GetPlayer(string name)
            {
                foreach (Player player in all)
                {
                    if (player.name == name) return player;
                }
                return null;
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer = false)
            {
                List<Player> result = new List<Player>();
                foreach (Player player in all)
                {
                    if (includeSystemPlayer || player.id != SystemPlayerId) result.Add(player);
                }
                return result.AsReadOnly();
            }
        }

        public sealed class ControllerHelper
        {
            readonly List<Controller> all = new List<Controller>();
            Action<Controller> lastActiveChanged;
            Controller lastActive;
            Keyboard keyboard;
            Mouse mouse;

            public Keyboard Keyboard { get { return keyboard; } }
            public Mouse Mouse { get { return mouse; } }

            internal void ClearListeners()
            {
                lastActiveChanged = null;
            }

            internal void Reset()
            {
                all.Clear();
                lastActive = null;
                keyboard = new Keyboard();
                mouse = new Mouse();
                all.Add(keyboard);
                all.Add(mouse);
            }

            public Controller[] Controllers { get { return all.ToArray(); } }

            public Controller[] GetControllers(ControllerType type)
            {
                return all.FindAll(c => c.type == type).ToArray();
            }

            public Controller GetController(ControllerType type, int controllerId)
            {
                return all.Find(c => c.type == type && c.id == controllerId);
            }

            public Joystick GetJoystick(int joystickId)
            {
                return GetController(ControllerType.Joystick, joystickId) as Joystick;
            }

            public void AddLastActiveControllerChangedDelegate(Action<Controller> callback)
            {
                lastActiveChanged += callback;
            }

            public void RemoveLastActiveControllerChangedDelegate(Action<Controller> callback)
            {
                lastActiveChanged -= callback;
            }

            internal Controller lastActiveController { get { return lastActive; } }

            internal void MarkActive(Controller controller)
            {
                if (controller == lastActive) return;
                lastActive = controller;
                if (lastActiveChanged != null) lastActiveChanged(controller);
            }

            // Stand-in only: plugs in a gamepad (it has the gamepad template; element ids are the
            // template's, see Joystick) and gives it to player 0, as the input manager's auto-assignment
            // would; then raises ControllerConnectedEvent.
            public Joystick ConnectJoystick(string hardwareName, Guid hardwareTypeGuid, bool ps4Extension = false)
            {
                int id = 0;
                while (GetController(ControllerType.Joystick, id) != null) id++;
                Joystick joystick = new Joystick(id, hardwareName, hardwareTypeGuid, ps4Extension);
                all.Add(joystick);
                players.GetPlayer(0).controllers.AddController(joystick, true);
                RaiseConnected(joystick);
                return joystick;
            }

            // Stand-in only: unplugs a gamepad: raises ControllerPreDisconnectEvent, takes it from every
            // player (their ControllerRemovedEvent), and marks it disconnected.
            public void DisconnectJoystick(Joystick joystick)
            {
                if (ControllerPreDisconnectEvent != null) ControllerPreDisconnectEvent(new ControllerStatusChangedEventArgs(joystick));
                foreach (Player player in players.GetPlayers(true)) player.controllers.RemoveController(joystick);
                all.Remove(joystick);
                joystick.isConnected = false;
                if (lastActive == joystick) lastActive = null;
            }
        }

        public sealed class MappingHelper
        {
            public InputAction GetAction(int actionId)
            {
                InputAction action;
                return actions.TryGetValue(actionId, out action) ? action : null;
            }

            public ControllerMap GetControllerMapInstance(Controller controller, int categoryId, int layoutId)
            {
                return DefaultMaps.Create(controller.type, controller, categoryId, layoutId);
            }

            public JoystickMap GetJoystickMapInstance(Guid hardwareGuid, int categoryId, int layoutId)
            {
                JoystickMap map = (JoystickMap)DefaultMaps.Create(ControllerType.Joystick, null, categoryId, layoutId);
                if (map != null) map.hardwareGuid = hardwareGuid;
                return map;
            }

            /// <summary>
            /// This stub builds a template map only for the gamepad template and gives null for any
            /// other template Guid, unlike Rewired, which also has racing wheel, HOTAS and other
            /// controller templates.
            /// </summary>
            public ControllerTemplateMap GetControllerTemplateMapInstance(Guid templateGuid, int categoryId, int layoutId)
            {
                if (templateGuid != GamepadTemplate.typeGuid) return null;
                ControllerMap joystickMap = DefaultMaps.Create(ControllerType.Joystick, null, categoryId, layoutId);
                if (joystickMap == null) return null;
                ControllerTemplateMap map = new ControllerTemplateMap();
                foreach (ActionElementMap aem in joystickMap.AllMaps)
                {
                    map.elementMaps.Add(new ControllerTemplateActionElementMap { actionId = aem.actionId, elementIdentifierId = aem.elementIdentifierId });
                }
                return map;
            }
        }
    }

    // One input value (an explicit action value, or an element of a controller) as the frames see
    // it: a change made now is seen from the next frame on, so the frame before still reads the old
    // value.
    internal sealed class InputValue
    {
        float before;
        float after;
        int fromFrame;

        public float At(int frame)
        {
            return frame >= fromFrame ? after : before;
        }

        public void Set(float value)
        {
            int frame = UnityEngine.Time.frameCount + 1;
            before = At(frame - 1);
            after = value;
            fromFrame = frame;
        }
    }

    public class InputAction
    {
        public int id;
        public string name;
        public string descriptiveName;
        public int behaviorId;
    }

    public class InputBehavior
    {
        public int id;
        public float buttonRepeatDelay;
        public float buttonRepeatRate;
    }
}
