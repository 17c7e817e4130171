// Stand-in for the Rewired input library's controllers (Controller, Keyboard, Mouse, Joystick, the
// gamepad template, event args, the PS4 extension): not Rewired. Element identifier ids: keyboard keys
// are (int)KeyboardKeyCode; mouse 0 X, 1 Y, 2 Wheel, 3-5 "Button 0".."Button 2"; a joystick's ids are
// the gamepad template's (0-3 stick axes, 4 A, 5 B, 7 X, 8 Y, 10 LB, 11 LT, 12 RB, 13 RT, 14 Back,
// 15 Start, 17/18 stick buttons, 19-22 d-pad up, right, down, left).
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class Controller
    {
        public class Element
        {
            internal int id;
            public string name;
            internal ControllerElementType type;

            internal Element(int id, string name, ControllerElementType type)
            {
                this.id = id;
                this.name = name;
                this.type = type;
            }
        }

        readonly Dictionary<int, InputValue> values = new Dictionary<int, InputValue>();
        readonly IControllerTemplate template;
        readonly object extension;

        public int id { get; private set; }
        public ControllerType type { get; private set; }
        public string hardwareName { get; private set; }
        public bool isConnected { get; internal set; }

        internal Controller(int id, ControllerType type, string hardwareName, IControllerTemplate template, object extension)
        {
            this.id = id;
            this.type = type;
            this.hardwareName = hardwareName;
            this.template = template;
            this.extension = extension;
            isConnected = true;
        }

        static readonly Dictionary<ControllerType, List<Element>> elementTables = new Dictionary<ControllerType, List<Element>>();

        internal static List<Element> Elements(ControllerType type)
        {
            List<Element> table;
            if (elementTables.TryGetValue(type, out table)) return table;
            table = new List<Element>();
            if (type == ControllerType.Keyboard)
            {
                foreach (KeyboardKeyCode key in Enum.GetValues(typeof(KeyboardKeyCode)))
                {
                    if (key != KeyboardKeyCode.None) table.Add(new Element((int)key, key.ToString(), ControllerElementType.Button));
                }
            }
            else if (type == ControllerType.Mouse)
            {
                table.Add(new Element(0, "X", ControllerElementType.Axis));
                table.Add(new Element(1, "Y", ControllerElementType.Axis));
                table.Add(new Element(2, "Wheel", ControllerElementType.Axis));
                table.Add(new Element(3, "Button 0", ControllerElementType.Button));
                table.Add(new Element(4, "Button 1", ControllerElementType.Button));
                table.Add(new Element(5, "Button 2", ControllerElementType.Button));
            }
            else if (type == ControllerType.Joystick)
            {
                string[] axes = { "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y" };
                for (int i = 0; i < axes.Length; i++) table.Add(new Element(i, axes[i], ControllerElementType.Axis));
                table.Add(new Element(4, "A", ControllerElementType.Button));
                table.Add(new Element(5, "B", ControllerElementType.Button));
                table.Add(new Element(7, "X", ControllerElementType.Button));
                table.Add(new Element(8, "Y", ControllerElementType.Button));
                table.Add(new Element(10, "Left Shoulder", ControllerElementType.Button));
                table.Add(new Element(11, "Left Trigger", ControllerElementType.Axis));
                table.Add(new Element(12, "Right Shoulder", ControllerElementType.Button));
                table.Add(new Element(13, "Right Trigger", ControllerElementType.Axis));
                table.Add(new Element(14, "Back", ControllerElementType.Button));
                table.Add(new Element(15, "Start", ControllerElementType.Button));
                table.Add(new Element(17, "Left Stick Button", ControllerElementType.Button));
                table.Add(new Element(18, "Right Stick Button", ControllerElementType.Button));
                table.Add(new Element(19, "D-Pad Up", ControllerElementType.Button));
                table.Add(new Element(20, "D-Pad Right", ControllerElementType.Button));
                table.Add(new Element(21, "D-Pad Down", ControllerElementType.Button));
                table.Add(new Element(22, "D-Pad Left", ControllerElementType.Button));
            }
            elementTables[type] = table;
            return table;
        }

        internal static Element ElementOf(ControllerType type, int elementIdentifierId)
        {
            return Elements(type).Find(e => e.id == elementIdentifierId);
        }

        public Element GetElementById(int elementIdentifierId)
        {
            return ElementOf(type, elementIdentifierId);
        }

        internal float ElementValue(int elementIdentifierId, int frame)
        {
            InputValue value;
            return values.TryGetValue(elementIdentifierId, out value) ? value.At(frame) : 0f;
        }

        // Stand-in only: sets an element's value (a button 1 or 0, an axis -1..1) from the next frame
        // on. A press (|value| >= 0.5) makes this the last active controller and reaches every
        // InputMapper that is listening.
        public void SetElement(int elementIdentifierId, float value)
        {
            Element element = GetElementById(elementIdentifierId);
            if (element == null) throw new ArgumentException("Rewired stand-in: " + hardwareName + " has no element " + elementIdentifierId);
            InputValue cell;
            if (!values.TryGetValue(elementIdentifierId, out cell))
            {
                cell = new InputValue();
                values[elementIdentifierId] = cell;
            }
            cell.Set(value);
            if (Math.Abs(value) < 0.5f) return;
            ReInput.controllers.MarkActive(this);
            foreach (InputMapper mapper in ReInput.runningMappers.ToArray())
            {
                mapper.OnElementPressed(this, element, value);
            }
        }

        public bool GetAnyButtonDown()
        {
            int frame = UnityEngine.Time.frameCount;
            foreach (KeyValuePair<int, InputValue> pair in values)
            {
                Element element = GetElementById(pair.Key);
                if (element.type != ControllerElementType.Button) continue;
                if (Math.Abs(pair.Value.At(frame)) >= 0.5f && Math.Abs(pair.Value.At(frame - 1)) < 0.5f) return true;
            }
            return false;
        }

        public T GetTemplate<T>() where T : class
        {
            return template as T;
        }

        public int templateCount { get { return template != null ? 1 : 0; } }

        public IList<IControllerTemplate> Templates
        {
            get { return template != null ? new IControllerTemplate[] { template } : new IControllerTemplate[0]; }
        }

        public T GetExtension<T>() where T : class
        {
            return extension as T;
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, ControllerType.Keyboard, "Keyboard", null, null) { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(0, ControllerType.Mouse, "Mouse", null, null) { }

        // The setter is stand-in only: the pointer's position in screen pixels.
        public UnityEngine.Vector2 screenPosition { get; set; }

        // Whether the left button ("Button 0") is down this frame; the engine stand-in's EventSystem reads it.
        internal bool leftButton { get { return ElementValue(3, UnityEngine.Time.frameCount) >= 0.5f; } }
    }

    public sealed class Joystick : Controller
    {
        readonly float[] motorLevels = new float[2];

        public Guid hardwareTypeGuid { get; private set; }

        internal Joystick(int id, string hardwareName, Guid hardwareTypeGuid, bool ps4Extension)
            : base(id, ControllerType.Joystick, hardwareName, new GamepadTemplate(), ps4Extension ? new Platforms.PS4.PS4GamepadExtension() : null)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        /// <summary>
        /// Only records the level for motor index 0 or 1 and ignores duration, so nothing vibrates;
        /// Rewired runs the joystick's motor at that level and stops it once duration seconds have
        /// passed.
        /// </summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            if (motorIndex >= 0 && motorIndex < motorLevels.Length) motorLevels[motorIndex] = motorLevel;
        }
    }

    public interface IControllerTemplate
    {
        int GetElementTargets(ActionElementMap actionElementMap, IList<ControllerTemplateElementTarget> results);
    }

    public interface IGamepadTemplate : IControllerTemplate
    {
    }

    // The stand-in's joysticks use the template's element ids, so each element is its own target.
    public sealed class GamepadTemplate : IGamepadTemplate
    {
        public static readonly Guid typeGuid = new Guid("5f0c7a52-3b1e-4d8a-9c6f-2e4b7d1a8c30");

        public int GetElementTargets(ActionElementMap actionElementMap, IList<ControllerTemplateElementTarget> results)
        {
            results.Clear();
            if (actionElementMap == null || actionElementMap.controllerMap == null || actionElementMap.controllerMap.controllerType != ControllerType.Joystick) return 0;
            ControllerTemplateElementTarget target = new ControllerTemplateElementTarget();
            target.element = new ControllerTemplateElement { id = actionElementMap.elementIdentifierId };
            target.axisRange = actionElementMap.axisRange;
            results.Add(target);
            return 1;
        }
    }

    public class ControllerTemplateElement
    {
        public int id;
    }

    public struct ControllerTemplateElementTarget
    {
        public ControllerTemplateElement element;
        public AxisRange axisRange;
    }

    public class ControllerTemplateMap
    {
        internal readonly List<ControllerTemplateActionElementMap> elementMaps = new List<ControllerTemplateActionElementMap>();

        public IList<ControllerTemplateActionElementMap> ElementMaps { get { return elementMaps; } }
    }

    public class ControllerTemplateActionElementMap
    {
        public int actionId;
        public int elementIdentifierId;
    }

    public class ControllerStatusChangedEventArgs
    {
        public Controller controller { get; private set; }
        public int controllerId { get { return controller.id; } }

        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
        }
    }

    public class ControllerAssignmentChangedEventArgs
    {
        public Controller controller { get; private set; }

        internal ControllerAssignmentChangedEventArgs(Controller controller)
        {
            this.controller = controller;
        }
    }
}

namespace Rewired.Platforms.PS4
{
    public class PS4GamepadExtension
    {
        // Stand-in only: the light bar colour last set.
        public UnityEngine.Color lightColor { get; private set; }

        /// <summary>
        /// Only stores the colour for lightColor; Rewired sends it to the PS4 controller's light
        /// bar.
        /// </summary>
        public void SetLightColor(UnityEngine.Color color)
        {
            lightColor = color;
        }
    }
}
