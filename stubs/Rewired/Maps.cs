// Stand-in for the Rewired input library's maps (ControllerMap, ActionElementMap, ControllerMapSaveData)
// and its default maps, made from the Input Manager's setup: not Rewired. A map's XML (ToXmlString)
// loads back through AddMapFromXml.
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

        /// <summary>
        /// Writes only the source map, category, layout and each binding's fields, a reduced XML
        /// that FromXml reads back; Rewired's own map XML carries more than this.
        /// </summary>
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

    // The Input Manager's maps, made into controller maps: one for a controller type, category and
    // layout, built afresh each time it is asked for.
    internal static class DefaultMaps
    {
        public static ControllerMap Create(ControllerType type, Controller controller, int categoryId, int layoutId)
        {
            InputManager.MapDefinition[] definitions = ReInput.mapDefinitions;
            for (int i = 0; i < definitions.Length; i++)
            {
                InputManager.MapDefinition definition = definitions[i];
                if (definition.controllerType != type || definition.categoryId != categoryId || definition.layoutId != layoutId) continue;
                ControllerMap map = ControllerMap.New(type, controller, categoryId, layoutId);
                map.sourceMapId = i;
                foreach (InputManager.ElementBinding binding in definition.bindings)
                {
                    map.CreateElementMap(binding.actionId, binding.elementIdentifierId, binding.axisRange, binding.axisContribution);
                }
                return map;
            }
            return null;
        }
    }
}
