// Stand-in for the Rewired input library's ReInput (players, controllers, mapping, events): not Rewired.
// Its input setup is built on first use, or again by ReInput.Setup(): the system player, players 0 and 1,
// the actions of the game's RewiredConsts.Action, a keyboard, a mouse and the default maps.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Rewired
{
    public static class ReInput
    {
        public const int SystemPlayerId = 9999999;

        static bool ready;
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

        public static bool isReady { get { Ensure(); return ready; } }

        static ReInput()
        {
            players = new PlayerHelper();
            controllers = new ControllerHelper();
            mapping = new MappingHelper();
        }

        internal static void Ensure()
        {
            if (!ready) Build();
        }

        // Stand-in only: builds the input setup afresh (players, actions, keyboard, mouse, default maps),
        // dropping joysticks, rebinds and every event listener. Tests call it to start clean; without
        // it the setup is built on first use.
        public static void Setup()
        {
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            InitializedEvent = null;
            PreShutDownEvent = null;
            controllers.ClearListeners();
            Build();
        }

        static void Build()
        {
            ready = true;
            runningMappers.Clear();
            actions.Clear();
            Type actionConsts = GameConstType("Action");
            if (actionConsts != null)
            {
                foreach (FieldInfo field in actionConsts.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (!field.IsLiteral || field.FieldType != typeof(int)) continue;
                    InputAction action = new InputAction();
                    action.id = (int)field.GetValue(null);
                    action.name = field.Name;
                    action.descriptiveName = field.Name;
                    Dev.ActionIdFieldInfo info = field.GetCustomAttribute<Dev.ActionIdFieldInfo>();
                    if (info != null)
                    {
                        action.descriptiveName = info.friendlyName;
                        action.behaviorId = info.categoryName == "ui" ? 1 : 0;
                    }
                    actions[action.id] = action;
                }
            }

            behaviors.Clear();
            behaviors.Add(new InputBehavior { id = 0, buttonRepeatDelay = 0.5f, buttonRepeatRate = 10f });
            behaviors.Add(new InputBehavior { id = 1, buttonRepeatDelay = 0.5f, buttonRepeatRate = 10f });

            controllers.Reset();
            players.Reset();
        }

        // The game's generated constants (RewiredConsts.Action, .Category, .Layout+Keyboard) name the
        // ids of the input setup; the stand-in reads its setup from them.
        internal static Type GameConstType(string name)
        {
            return Type.GetType("RewiredConsts." + name + ", Assembly-CSharp");
        }

        internal static int ConstId(string typeName, string name)
        {
            Type type = GameConstType(typeName);
            if (type == null) return -1;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && field.FieldType == typeof(int) && string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
                    return (int)field.GetValue(null);
            }
            return -1;
        }

        internal static int CategoryId(string name)
        {
            return ConstId("Category", name);
        }

        internal static int LayoutId(ControllerType type, string name)
        {
            return ConstId("Layout+" + type, name);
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

        internal static void RaisePreDisconnect(Controller controller)
        {
            if (ControllerPreDisconnectEvent != null) ControllerPreDisconnectEvent(new ControllerStatusChangedEventArgs(controller));
        }

        public sealed class PlayerHelper
        {
            readonly List<Player> all = new List<Player>();

            internal void Reset()
            {
                all.Clear();
                all.Add(new Player(SystemPlayerId, "System"));
                all.Add(new Player(0, "Player0"));
                all.Add(new Player(1, "Player1"));
                foreach (Player player in all)
                {
                    player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
                    player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
                }
                all[0].controllers.AddController(controllers.Keyboard, false);
                all[1].controllers.AddController(controllers.Keyboard, false);
                all[1].controllers.AddController(controllers.Mouse, false);
            }

            internal IEnumerable<Player> All { get { Ensure(); return all; } }

            public int playerCount { get { Ensure(); return all.Count - 1; } }

            public Player GetPlayer(int playerId)
            {
                Ensure();
                foreach (Player player in all)
                {
                    if (player.id == playerId) return player;
                }
                return null;
            }

            public Player GetPlayer(string name)
            {
                Ensure();
                foreach (Player player in all)
                {
                    if (player.name == name) return player;
                }
                return null;
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer = false)
            {
                Ensure();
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

            public Keyboard Keyboard { get { Ensure(); return keyboard; } }
            public Mouse Mouse { get { Ensure(); return mouse; } }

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

            public Controller[] Controllers { get { Ensure(); return all.ToArray(); } }

            public Controller[] GetControllers(ControllerType type)
            {
                Ensure();
                return all.FindAll(c => c.type == type).ToArray();
            }

            public Controller GetController(ControllerType type, int controllerId)
            {
                Ensure();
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
                Ensure();
                int id = 0;
                while (GetController(ControllerType.Joystick, id) != null) id++;
                Joystick joystick = new Joystick(id, hardwareName, hardwareTypeGuid, ps4Extension);
                all.Add(joystick);
                players.GetPlayer(0).controllers.AddController(joystick, true);
                RaiseConnected(joystick);
                return joystick;
            }

            // Stand-in only: unplugs a gamepad: raises ControllerPreDisconnectEvent, takes it from its
            // player, and marks it disconnected.
            public void DisconnectJoystick(Joystick joystick)
            {
                RaisePreDisconnect(joystick);
                foreach (Player player in players.All)
                {
                    player.controllers.RemoveController(joystick);
                }
                all.Remove(joystick);
                joystick.isConnected = false;
                if (lastActive == joystick) lastActive = null;
            }
        }

        public sealed class MappingHelper
        {
            public InputAction GetAction(int actionId)
            {
                Ensure();
                InputAction action;
                return actions.TryGetValue(actionId, out action) ? action : null;
            }

            public ControllerMap GetControllerMapInstance(Controller controller, int categoryId, int layoutId)
            {
                Ensure();
                return DefaultMaps.Create(controller.type, controller, categoryId, layoutId);
            }

            public JoystickMap GetJoystickMapInstance(Guid hardwareGuid, int categoryId, int layoutId)
            {
                Ensure();
                JoystickMap map = (JoystickMap)DefaultMaps.Create(ControllerType.Joystick, null, categoryId, layoutId);
                if (map != null) map.hardwareGuid = hardwareGuid;
                return map;
            }

            public ControllerTemplateMap GetControllerTemplateMapInstance(Guid templateGuid, int categoryId, int layoutId)
            {
                Ensure();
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
        internal string name;
        internal string descriptiveName;
        internal int behaviorId;
    }

    public class InputBehavior
    {
        internal int id;
        public float buttonRepeatDelay;
        public float buttonRepeatRate;
    }
}
