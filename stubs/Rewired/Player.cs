// Stand-in for the Rewired input library's Player with its controller and map helpers: not Rewired.
// An action's value each frame is the largest of its explicit value (SetButton/SetAxis) and of the
// elements mapped to it in the player's enabled maps on the player's controllers.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        const float ButtonThreshold = 0.5f;
        const float DoublePressTime = 0.3f;

        sealed class ActionState
        {
            public readonly InputValue explicitValue = new InputValue();
            public float current;
            public float previous;
            public float downTime = float.NegativeInfinity;
            public float previousDownTime = float.NegativeInfinity;
            public float negativeDownTime = float.NegativeInfinity;
        }

        readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        int sampledFrame = int.MinValue;

        public int id { get; private set; }
        internal string name { get; private set; }
        internal InputManager.MapLoad[] defaultMaps { get; private set; }
        public ControllerHelper controllers { get; private set; }

        internal Player(int id, string name, InputManager.MapLoad[] defaultMaps)
        {
            this.id = id;
            this.name = name;
            this.defaultMaps = defaultMaps;
            controllers = new ControllerHelper(this);
            foreach (int actionId in ReInput.actions.Keys) states[actionId] = new ActionState();
        }

        // Stand-in only: holds the action's button down (true) or up from the next frame on.
        public void SetButton(int actionId, bool value)
        {
            State(actionId).explicitValue.Set(value ? 1f : 0f);
        }

        // Stand-in only: sets the action's axis value (-1..1) from the next frame on.
        public void SetAxis(int actionId, float value)
        {
            State(actionId).explicitValue.Set(value);
        }

        ActionState State(int actionId)
        {
            ActionState state;
            if (!states.TryGetValue(actionId, out state))
            {
                state = new ActionState();
                states[actionId] = state;
            }
            return state;
        }

        ActionState Sampled(int actionId)
        {
            int frame = UnityEngine.Time.frameCount;
            if (sampledFrame != frame)
            {
                sampledFrame = frame;
                float now = UnityEngine.Time.unscaledTime;
                foreach (KeyValuePair<int, ActionState> pair in states)
                {
                    ActionState state = pair.Value;
                    state.previous = Value(pair.Key, state, frame - 1);
                    state.current = Value(pair.Key, state, frame);
                    if (state.current >= ButtonThreshold && state.previous < ButtonThreshold)
                    {
                        state.previousDownTime = state.downTime;
                        state.downTime = now;
                    }
                    if (state.current <= -ButtonThreshold && state.previous > -ButtonThreshold)
                    {
                        state.negativeDownTime = now;
                    }
                }
            }
            return State(actionId);
        }

        float Value(int actionId, ActionState state, int frame)
        {
            float best = state.explicitValue.At(frame);
            foreach (Controller controller in controllers.list)
            {
                foreach (ControllerMap map in controllers.maps.list)
                {
                    if (map.controller != controller || !map.enabled) continue;
                    foreach (ActionElementMap aem in map.list)
                    {
                        if (aem.actionId != actionId) continue;
                        float value = aem.Contribution(controller.ElementValue(aem.elementIdentifierId, frame));
                        if (Math.Abs(value) > Math.Abs(best)) best = value;
                    }
                }
            }
            return best;
        }

        int ActionIdByName(string actionName)
        {
            int actionId = ReInput.ActionId(actionName);
            if (actionId < 0) UnityEngine.Debug.LogError("Rewired stand-in: no action named " + actionName);
            return actionId;
        }

        public float GetAxis(int actionId)
        {
            return Sampled(actionId).current;
        }

        public bool GetButton(int actionId)
        {
            return Sampled(actionId).current >= ButtonThreshold;
        }

        public bool GetButtonDown(int actionId)
        {
            ActionState state = Sampled(actionId);
            return state.current >= ButtonThreshold && state.previous < ButtonThreshold;
        }

        public bool GetButtonDown(string actionName)
        {
            int actionId = ActionIdByName(actionName);
            return actionId >= 0 && GetButtonDown(actionId);
        }

        public bool GetButtonUp(int actionId)
        {
            ActionState state = Sampled(actionId);
            return state.current < ButtonThreshold && state.previous >= ButtonThreshold;
        }

        public bool GetNegativeButtonDown(int actionId)
        {
            ActionState state = Sampled(actionId);
            return state.current <= -ButtonThreshold && state.previous > -ButtonThreshold;
        }

        public bool GetButtonDoublePressDown(int actionId)
        {
            ActionState state = Sampled(actionId);
            return GetButtonDown(actionId) && state.downTime - state.previousDownTime <= DoublePressTime;
        }

        public bool GetButtonRepeating(int actionId)
        {
            ActionState state = Sampled(actionId);
            return Repeating(actionId, state.current >= ButtonThreshold, state.previous >= ButtonThreshold, state.downTime);
        }

        public bool GetNegativeButtonRepeating(int actionId)
        {
            ActionState state = Sampled(actionId);
            return Repeating(actionId, state.current <= -ButtonThreshold, state.previous <= -ButtonThreshold, state.negativeDownTime);
        }

        // True on the frame the button goes down, then after the behaviour's repeat delay once every
        // 1/rate seconds while it is held.
        bool Repeating(int actionId, bool held, bool heldBefore, float downTime)
        {
            if (!held) return false;
            if (!heldBefore) return true;
            InputAction action = ReInput.mapping.GetAction(actionId);
            InputBehavior behavior = ReInput.behaviors[action != null ? action.behaviorId : 0];
            float time = UnityEngine.Time.unscaledTime - downTime;
            float timeBefore = time - UnityEngine.Time.unscaledDeltaTime;
            if (time < behavior.buttonRepeatDelay) return false;
            if (timeBefore < behavior.buttonRepeatDelay) return true;
            return Math.Floor((time - behavior.buttonRepeatDelay) * behavior.buttonRepeatRate)
                > Math.Floor((timeBefore - behavior.buttonRepeatDelay) * behavior.buttonRepeatRate);
        }

        public bool GetAnyButtonDown()
        {
            Sampled(0);
            foreach (ActionState state in states.Values)
            {
                if (state.current >= ButtonThreshold && state.previous < ButtonThreshold) return true;
                if (state.current <= -ButtonThreshold && state.previous > -ButtonThreshold) return true;
            }
            return false;
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            foreach (Joystick joystick in controllers.Joysticks)
            {
                joystick.SetVibration(motorIndex, motorLevel, duration);
            }
        }

        public sealed class ControllerHelper
        {
            readonly Player player;
            internal readonly List<Controller> list = new List<Controller>();

            public event Action<ControllerAssignmentChangedEventArgs> ControllerAddedEvent;
            public event Action<ControllerAssignmentChangedEventArgs> ControllerRemovedEvent;

            public MapHelper maps { get; private set; }

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public Controller[] Controllers { get { return list.ToArray(); } }

            public Joystick[] Joysticks
            {
                get
                {
                    List<Joystick> joysticks = new List<Joystick>();
                    foreach (Controller controller in list)
                    {
                        if (controller is Joystick) joysticks.Add((Joystick)controller);
                    }
                    return joysticks.ToArray();
                }
            }

            public int joystickCount { get { return Joysticks.Length; } }

            public bool hasKeyboard { get { return list.Contains(ReInput.controllers.Keyboard); } }

            public Keyboard Keyboard { get { return hasKeyboard ? ReInput.controllers.Keyboard : null; } }

            public Controller GetController(ControllerType type, int controllerId)
            {
                return list.Find(c => c.type == type && c.id == controllerId);
            }

            public T GetController<T>(int index) where T : Controller
            {
                int n = 0;
                foreach (Controller controller in list)
                {
                    if (!(controller is T)) continue;
                    if (n == index) return (T)controller;
                    n++;
                }
                return null;
            }

            // The controller of that type that last gave input, if the player has it; else the
            // player's first one of that type.
            public Controller GetLastActiveController(ControllerType type)
            {
                Controller last = ReInput.controllers.lastActiveController;
                if (last != null && last.type == type && list.Contains(last)) return last;
                return list.Find(c => c.type == type);
            }

            public Controller GetFirstControllerWithTemplate<T>() where T : class
            {
                return list.Find(c => c.GetTemplate<T>() != null);
            }

            public bool ContainsController(Controller controller)
            {
                return controller != null && list.Contains(controller);
            }

            public bool ContainsController(ControllerType type, int controllerId)
            {
                return GetController(type, controllerId) != null;
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) return;
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.GetPlayers(false))
                    {
                        if (other != player) other.controllers.RemoveController(controller);
                    }
                }
                if (list.Contains(controller)) return;
                list.Add(controller);
                if (controller.type == ControllerType.Joystick) maps.LoadDefaultMaps(controller);
                if (ControllerAddedEvent != null) ControllerAddedEvent(new ControllerAssignmentChangedEventArgs(controller));
            }

            internal void RemoveController(Controller controller)
            {
                if (!list.Remove(controller)) return;
                if (controller.type == ControllerType.Joystick) maps.list.RemoveAll(m => m.controller == controller);
                if (ControllerRemovedEvent != null) ControllerRemovedEvent(new ControllerAssignmentChangedEventArgs(controller));
            }

            public sealed class MapHelper
            {
                readonly Player player;
                internal readonly List<ControllerMap> list = new List<ControllerMap>();

                internal MapHelper(Player player)
                {
                    this.player = player;
                }

                public IList<ControllerMap> GetMaps(Controller controller)
                {
                    return list.FindAll(m => m.controller == controller);
                }

                public ControllerMap GetMap(ControllerType type, int controllerId, string categoryName, string layoutName)
                {
                    return GetMap(ReInput.controllers.GetController(type, controllerId), categoryName, layoutName);
                }

                public ControllerMap GetMap(Controller controller, string categoryName, string layoutName)
                {
                    if (controller == null) return null;
                    return GetMap(controller, ReInput.CategoryId(categoryName), ReInput.LayoutId(controller.type, layoutName));
                }

                public ControllerMap GetMap(Controller controller, int categoryId, int layoutId)
                {
                    return list.Find(m => m.controller == controller && m.categoryId == categoryId && m.layoutId == layoutId);
                }

                public ControllerMap GetFirstMapInCategory(Controller controller, int categoryId)
                {
                    return list.Find(m => m.controller == controller && m.categoryId == categoryId);
                }

                public ControllerMap GetFirstMapInCategory(ControllerType type, int controllerId, string categoryName)
                {
                    return GetFirstMapInCategory(ReInput.controllers.GetController(type, controllerId), ReInput.CategoryId(categoryName));
                }

                public InputBehavior GetInputBehavior(int behaviorId)
                {
                    return ReInput.behaviors.Find(b => b.id == behaviorId);
                }

                // A map put in the place of one with the same controller, category and layout keeps
                // that one's enabled state.
                void Replace(ControllerMap map)
                {
                    int index = list.FindIndex(m => m.controller == map.controller && m.categoryId == map.categoryId && m.layoutId == map.layoutId);
                    if (index < 0)
                    {
                        list.Add(map);
                        return;
                    }
                    map.enabled = list[index].enabled;
                    list[index] = map;
                }

                public void LoadMap(ControllerType type, int controllerId, int categoryId, int layoutId)
                {
                    ControllerMap map = DefaultMaps.Create(type, ReInput.controllers.GetController(type, controllerId), categoryId, layoutId);
                    if (map != null) Replace(map);
                }

                public void LoadDefaultMaps(ControllerType type)
                {
                    if (type == ControllerType.Keyboard) LoadDefaultMaps(ReInput.controllers.Keyboard);
                    else if (type == ControllerType.Mouse) LoadDefaultMaps(ReInput.controllers.Mouse);
                    else
                    {
                        foreach (Controller controller in player.controllers.list.FindAll(c => c.type == type))
                        {
                            LoadDefaultMaps(controller);
                        }
                    }
                }

                // The player's default maps for the controller's type, enabled or not as the setup says.
                internal void LoadDefaultMaps(Controller controller)
                {
                    foreach (InputManager.MapLoad load in player.defaultMaps)
                    {
                        if (load.controllerType != controller.type) continue;
                        ControllerMap map = DefaultMaps.Create(load.controllerType, controller, load.categoryId, load.layoutId);
                        if (map == null) continue;
                        map.enabled = load.enabled;
                        Replace(map);
                    }
                }

                public bool AddMapFromXml(ControllerType type, int controllerId, string xml)
                {
                    Controller controller = ReInput.controllers.GetController(type, controllerId);
                    if (controller == null) return false;
                    ControllerMap map = ControllerMap.FromXml(controller, xml);
                    if (map == null) return false;
                    Replace(map);
                    return true;
                }

                /// <summary>
                /// The userAssignableMapsOnly argument is ignored in this stub, so save data comes
                /// back for every map the player has for that controller; Rewired, when the
                /// argument is true, leaves out maps that are not user-assignable.
                /// </summary>
                public ControllerMapSaveData[] GetMapSaveData(ControllerType type, int controllerId, bool userAssignableMapsOnly)
                {
                    Controller controller = ReInput.controllers.GetController(type, controllerId);
                    if (controller == null) return null;
                    List<ControllerMapSaveData> data = new List<ControllerMapSaveData>();
                    foreach (ControllerMap map in GetMaps(controller))
                    {
                        data.Add(new ControllerMapSaveData(map));
                    }
                    return data.ToArray();
                }

                public void SetMapsEnabled(bool state, int categoryId)
                {
                    foreach (ControllerMap map in list)
                    {
                        if (map.categoryId == categoryId) map.enabled = state;
                    }
                }

                public void SetMapsEnabled(bool state, Controller controller, int categoryId)
                {
                    foreach (ControllerMap map in list)
                    {
                        if (map.controller == controller && map.categoryId == categoryId) map.enabled = state;
                    }
                }

                public void SetMapsEnabled(bool state, ControllerType type, int categoryId, int layoutId)
                {
                    foreach (ControllerMap map in list)
                    {
                        if (map.controllerType == type && map.categoryId == categoryId && map.layoutId == layoutId) map.enabled = state;
                    }
                }

                List<ActionElementMap> Find(Predicate<ControllerMap> which, int actionId, bool skipDisabledMaps)
                {
                    List<ActionElementMap> result = new List<ActionElementMap>();
                    foreach (ControllerMap map in list)
                    {
                        if (!which(map) || (skipDisabledMaps && !map.enabled)) continue;
                        result.AddRange(map.GetElementMapsWithAction(actionId));
                    }
                    return result;
                }

                public IEnumerable<ActionElementMap> ElementMapsWithAction(ControllerType type, int actionId, bool skipDisabledMaps)
                {
                    return Find(m => m.controllerType == type, actionId, skipDisabledMaps);
                }

                public IEnumerable<ActionElementMap> ElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    return Find(m => controller != null && m.controller == controller, actionId, skipDisabledMaps);
                }

                public ActionElementMap GetFirstElementMapWithAction(ControllerType type, int actionId, bool skipDisabledMaps)
                {
                    List<ActionElementMap> found = Find(m => m.controllerType == type, actionId, skipDisabledMaps);
                    return found.Count > 0 ? found[0] : null;
                }

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    List<ActionElementMap> found = Find(m => controller != null && m.controller == controller, actionId, skipDisabledMaps);
                    return found.Count > 0 ? found[0] : null;
                }

                public int GetElementMapsWithAction(ControllerType type, int actionId, bool skipDisabledMaps, List<ActionElementMap> results)
                {
                    results.Clear();
                    results.AddRange(ElementMapsWithAction(type, actionId, skipDisabledMaps));
                    return results.Count;
                }

                public int GetElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps, List<ActionElementMap> results)
                {
                    results.Clear();
                    results.AddRange(ElementMapsWithAction(controller, actionId, skipDisabledMaps));
                    return results.Count;
                }

                /// <summary>
                /// The userAssignableOnly argument is ignored in this stub, so every map of that
                /// controller is cleared; Rewired, when the argument is true, clears only the
                /// user-assignable maps.
                /// </summary>
                public void ClearMapsForController(ControllerType type, int controllerId, bool userAssignableOnly)
                {
                    list.RemoveAll(m => m.controllerType == type && m.controller != null && m.controller.id == controllerId);
                }

                public void AddMap(Controller controller, ControllerMap map, bool enabled)
                {
                    ControllerMap copy = map.CopyFor(controller);
                    list.RemoveAll(m => m.controller == controller && m.categoryId == copy.categoryId && m.layoutId == copy.layoutId);
                    copy.enabled = enabled;
                    list.Add(copy);
                }
            }
        }
    }
}
