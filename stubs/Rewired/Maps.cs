// Stand-in for the Rewired input library's maps (ControllerMap, ActionElementMap, ControllerMapSaveData)
// and its default maps: not Rewired. A map's XML (ToXmlString) loads back through AddMapFromXml.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Rewired
{
    public class ControllerMap
    {
        internal readonly List<ActionElementMap> list = new List<ActionElementMap>();
        internal int sourceMapId;

        public int categoryId { get; internal set; }
        public int layoutId { get; internal set; }
        public ControllerType controllerType { get; private set; }
        public Controller controller { get; private set; }
        public Guid hardwareGuid { get; internal set; }
        public bool enabled { get; internal set; }

        internal ControllerMap(ControllerType controllerType, Controller controller, int categoryId, int layoutId)
        {
            this.controllerType = controllerType;
            this.controller = controller;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
            Joystick joystick = controller as Joystick;
            if (joystick != null) hardwareGuid = joystick.hardwareTypeGuid;
            enabled = true;
        }

        internal static ControllerMap New(ControllerType type, Controller controller, int categoryId, int layoutId)
        {
            if (type == ControllerType.Joystick) return new JoystickMap(controller, categoryId, layoutId);
            return new ControllerMap(type, controller, categoryId, layoutId);
        }

        public IList<ActionElementMap> AllMaps { get { return list.ToArray(); } }

        internal ActionElementMap CreateElementMap(int actionId, int elementIdentifierId, AxisRange axisRange, Pole axisContribution)
        {
            ActionElementMap aem = new ActionElementMap(this, actionId, elementIdentifierId, axisRange, axisContribution);
            list.Add(aem);
            return aem;
        }

        public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId)
        {
            return GetElementMapsWithAction(actionId);
        }

        public ActionElementMap[] GetElementMapsWithAction(int actionId)
        {
            return list.FindAll(a => a.actionId == actionId).ToArray();
        }

        public bool DeleteElementMap(int elementMapId)
        {
            return list.RemoveAll(a => a.id == elementMapId) > 0;
        }

        public bool ContainsElementIdentifier(int elementIdentifierId)
        {
            return list.Exists(a => a.elementIdentifierId == elementIdentifierId);
        }

        internal ControllerMap CopyFor(Controller other)
        {
            ControllerMap copy = New(controllerType, other, categoryId, layoutId);
            copy.sourceMapId = sourceMapId;
            foreach (ActionElementMap aem in list)
            {
                copy.CreateElementMap(aem.actionId, aem.elementIdentifierId, aem.axisRange, aem.axisContribution);
            }
            return copy;
        }

        public string ToXmlString()
        {
            XElement aems = new XElement("ActionElementMaps");
            foreach (ActionElementMap aem in list)
            {
                XElement element = new XElement("ActionElementMap",
                    new XElement("actionId", aem.actionId),
                    new XElement("elementType", aem.elementType),
                    new XElement("elementIdentifierId", aem.elementIdentifierId),
                    new XElement("axisRange", aem.axisRange),
                    new XElement("axisContribution", aem.axisContribution));
                if (controllerType == ControllerType.Keyboard) element.Add(new XElement("keyboardKeyCode", aem.keyboardKeyCode));
                aems.Add(element);
            }
            XElement root = new XElement("ControllerMap",
                new XElement("sourceMapId", sourceMapId),
                new XElement("categoryId", categoryId),
                new XElement("layoutId", layoutId),
                aems);
            return root.ToString(SaveOptions.DisableFormatting);
        }

        // A keyboard entry may leave out its elementIdentifierId: the key code names the element.
        internal static ControllerMap FromXml(Controller controller, string xml)
        {
            XElement root;
            try
            {
                root = XDocument.Parse(xml).Root;
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
            ControllerMap map = New(controller.type, controller, ReadInt(root, "categoryId"), ReadInt(root, "layoutId"));
            map.sourceMapId = ReadInt(root, "sourceMapId");
            XElement aems = root.Element("ActionElementMaps");
            if (aems == null) return map;
            foreach (XElement element in aems.Elements("ActionElementMap"))
            {
                int elementIdentifierId = element.Element("elementIdentifierId") != null
                    ? ReadInt(element, "elementIdentifierId")
                    : (int)Enum.Parse<KeyboardKeyCode>(element.Element("keyboardKeyCode").Value.Trim());
                map.CreateElementMap(ReadInt(element, "actionId"), elementIdentifierId,
                    Enum.Parse<AxisRange>(element.Element("axisRange").Value.Trim()),
                    Enum.Parse<Pole>(element.Element("axisContribution").Value.Trim()));
            }
            return map;
        }

        static int ReadInt(XElement parent, string name)
        {
            return int.Parse(parent.Element(name).Value.Trim());
        }
    }

    public class JoystickMap : ControllerMap
    {
        internal JoystickMap(Controller controller, int categoryId, int layoutId)
            : base(ControllerType.Joystick, controller, categoryId, layoutId) { }
    }

    public class ActionElementMap
    {
        static int nextId;

        public int id { get; private set; }
        public ControllerMap controllerMap { get; private set; }
        public int actionId { get; private set; }
        public int elementIdentifierId { get; private set; }
        public AxisRange axisRange { get; private set; }
        public Pole axisContribution { get; private set; }

        internal ActionElementMap(ControllerMap controllerMap, int actionId, int elementIdentifierId, AxisRange axisRange, Pole axisContribution)
        {
            id = nextId++;
            this.controllerMap = controllerMap;
            this.actionId = actionId;
            this.elementIdentifierId = elementIdentifierId;
            this.axisRange = axisRange;
            this.axisContribution = axisContribution;
        }

        Controller.Element element { get { return Controller.ElementOf(controllerMap.controllerType, elementIdentifierId); } }

        public ControllerElementType elementType { get { return element != null ? element.type : ControllerElementType.Button; } }

        public string elementIdentifierName { get { return element != null ? element.name : ""; } }

        public AxisType axisType
        {
            get
            {
                if (elementType == ControllerElementType.Button) return AxisType.None;
                return axisRange == AxisRange.Full ? AxisType.Normal : AxisType.Split;
            }
        }

        public KeyboardKeyCode keyboardKeyCode
        {
            get { return controllerMap.controllerType == ControllerType.Keyboard ? (KeyboardKeyCode)elementIdentifierId : KeyboardKeyCode.None; }
        }

        public KeyboardKeyCode keyCode { get { return keyboardKeyCode; } }

        public string actionDescriptiveName
        {
            get
            {
                InputAction action = ReInput.mapping.GetAction(actionId);
                return action != null ? action.descriptiveName : "";
            }
        }

        // What the element's value gives the action: a full axis passes its value; a half axis or a
        // button gives its magnitude, negated when it contributes to the negative pole.
        internal float Contribution(float value)
        {
            float magnitude;
            if (elementType == ControllerElementType.Button) magnitude = Math.Abs(value) >= 0.5f ? 1f : 0f;
            else if (axisRange == AxisRange.Full) return value;
            else if (axisRange == AxisRange.Positive) magnitude = Math.Max(value, 0f);
            else magnitude = Math.Max(-value, 0f);
            return axisContribution == Pole.Negative ? -magnitude : magnitude;
        }
    }

    public class ControllerMapSaveData
    {
        public ControllerMap map { get; private set; }
        public Controller controller { get { return map.controller; } }
        public ControllerType controllerType { get { return map.controllerType; } }
        public int categoryId { get { return map.categoryId; } }
        public int layoutId { get { return map.layoutId; } }

        internal ControllerMapSaveData(ControllerMap map)
        {
            this.map = map;
        }
    }

    // The input setup's default maps, by controller type, map category and layout (names as in the
    // game's RewiredConsts); the system player has only the keyboard debug map.
    internal static class DefaultMaps
    {
        sealed class Binding
        {
            public string action;
            public int element;
            public AxisRange range;
            public Pole pole;
        }

        sealed class Definition
        {
            public ControllerType type;
            public string category;
            public string layout;
            public bool enabled;
            public bool system;
            public Binding[] bindings;
        }

        static Binding B(string action, int element, Pole pole = Pole.Positive)
        {
            return new Binding { action = action, element = element, range = AxisRange.Full, pole = pole };
        }

        static Binding K(string action, KeyboardKeyCode key, Pole pole = Pole.Positive)
        {
            return B(action, (int)key, pole);
        }

        static Definition D(ControllerType type, string category, bool enabled, params Binding[] bindings)
        {
            return new Definition { type = type, category = category, layout = "Default", enabled = enabled, bindings = bindings };
        }

        static readonly Definition[] definitions =
        {
            D(ControllerType.Keyboard, "Default", true,
                K("Move_X", KeyboardKeyCode.D), K("Move_X", KeyboardKeyCode.A, Pole.Negative),
                K("Move_Y", KeyboardKeyCode.W), K("Move_Y", KeyboardKeyCode.S, Pole.Negative),
                K("Beak", KeyboardKeyCode.Space), K("Honk", KeyboardKeyCode.Q), K("Crouch", KeyboardKeyCode.LeftControl),
                K("FlapAxis", KeyboardKeyCode.E), K("Run", KeyboardKeyCode.LeftShift),
                K("ZoomIn", KeyboardKeyCode.Z), K("Camera", KeyboardKeyCode.X)),
            D(ControllerType.Keyboard, "ui", true,
                K("UIConfirm", KeyboardKeyCode.Return), K("UIBack", KeyboardKeyCode.Backspace), K("UITertiary", KeyboardKeyCode.R),
                K("pause", KeyboardKeyCode.P), K("goals", KeyboardKeyCode.Tab), K("Esc", KeyboardKeyCode.Escape),
                K("DPadUp", KeyboardKeyCode.UpArrow), K("DPadDown", KeyboardKeyCode.DownArrow),
                K("DPadLeft", KeyboardKeyCode.LeftArrow), K("DPadRight", KeyboardKeyCode.RightArrow)),
            new Definition { type = ControllerType.Keyboard, category = "debug", layout = "debug", enabled = true, system = true, bindings = new[] {
                K("turbo", KeyboardKeyCode.F1), K("slowmo", KeyboardKeyCode.F2), K("Plus", KeyboardKeyCode.F3),
                K("Minus", KeyboardKeyCode.F4), K("rapture", KeyboardKeyCode.F5) } },
            D(ControllerType.Mouse, "Default", true, B("MouseMove", 3), B("Honk", 4)),
            D(ControllerType.Mouse, "ui", true, B("UIScroll", 2)),
            D(ControllerType.Joystick, "Default", true,
                B("Beak", 12), B("Honk", 4), B("Run", 5), B("Crouch", 7), B("FlapAxis", 11), B("ZoomIn", 10), B("Camera", 8)),
            D(ControllerType.Joystick, "ui", true,
                B("pause", 15), B("goals", 14), B("UITertiary", 7),
                B("DPadUp", 19), B("DPadRight", 20), B("DPadDown", 21), B("DPadLeft", 22),
                B("UIStickX", 0), B("UIStickY", 1)),
            D(ControllerType.Joystick, "uiYesNoDefault", true, B("UIConfirm", 4), B("UIBack", 5)),
            D(ControllerType.Joystick, "uiYesNoSwapped", false, B("UIConfirm", 5), B("UIBack", 4)),
            D(ControllerType.Joystick, "donotrebind", true, B("Dummy", 15), B("Dummy", 14)),
            D(ControllerType.Joystick, "uiRStick", false, B("UIStickX", 2), B("UIStickY", 3)),
            D(ControllerType.Joystick, "moveStickL", true, B("Move_X", 0), B("Move_Y", 1)),
            D(ControllerType.Joystick, "moveStickR", false, B("Move_X", 2), B("Move_Y", 3)),
        };

        static ControllerMap Build(Definition definition, int index, Controller controller)
        {
            ControllerMap map = ControllerMap.New(definition.type, controller,
                ReInput.CategoryId(definition.category), ReInput.LayoutId(definition.type, definition.layout));
            map.sourceMapId = index;
            map.enabled = definition.enabled;
            foreach (Binding binding in definition.bindings)
            {
                int actionId = ReInput.ActionId(binding.action);
                if (actionId >= 0) map.CreateElementMap(actionId, binding.element, binding.range, binding.pole);
            }
            return map;
        }

        public static ControllerMap Create(ControllerType type, Controller controller, int categoryId, int layoutId)
        {
            for (int i = 0; i < definitions.Length; i++)
            {
                Definition definition = definitions[i];
                if (definition.type == type && ReInput.CategoryId(definition.category) == categoryId
                    && ReInput.LayoutId(type, definition.layout) == layoutId)
                {
                    return Build(definition, i, controller);
                }
            }
            return null;
        }

        public static List<ControllerMap> CreateAll(Controller controller, bool systemPlayer)
        {
            List<ControllerMap> maps = new List<ControllerMap>();
            for (int i = 0; i < definitions.Length; i++)
            {
                if (definitions[i].type == controller.type && definitions[i].system == systemPlayer)
                {
                    maps.Add(Build(definitions[i], i, controller));
                }
            }
            return maps;
        }
    }
}
