// Stand-in for the Rewired input library's InputMapper (the rebinding listener): not Rewired.
// While started it listens for an element press (Controller.SetElement) on its map's controller and
// binds that element to the action in the map, replacing conflicting bindings in that map.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class InputMapper
    {
        public enum ConflictResponse { Replace }

        public class Options
        {
            /// <summary>
            /// Never read in this stub, which listens until it is stopped or binds an element,
            /// whereas Rewired's mapper stops itself once timeout seconds pass with no input.
            /// </summary>
            public float timeout;
            public bool ignoreMouseXAxis;
            public bool ignoreMouseYAxis;
            /// <summary>
            /// This option and the next are never read here; a keyboard press binds its single key
            /// whatever they are set to.
            /// </summary>
            public bool allowKeyboardModifierKeyAsPrimary;
            public bool allowKeyboardKeysWithModifiers;
            public Func<ControllerPollingInfo, bool> isElementAllowedCallback;
        }

        public class Context
        {
            public int actionId;
            public AxisRange actionRange;
            public ControllerMap controllerMap;
            public ActionElementMap actionElementMapToReplace;
        }

        public class InputMappedEventData
        {
            public ActionElementMap actionElementMap { get; internal set; }
        }

        public class StoppedEventData
        {
        }

        public class ConflictFoundEventData
        {
            public IList<ElementAssignmentConflictInfo> conflicts { get; internal set; }
            public ElementAssignment assignment { get; internal set; }
            public Action<ConflictResponse> responseCallback { get; internal set; }
        }

        Context context;

        public Options options { get; private set; }

        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<StoppedEventData> StoppedEvent;
        public event Action<ConflictFoundEventData> ConflictFoundEvent;

        public InputMapper()
        {
            options = new Options();
        }

        public bool Start(Context context)
        {
            if (context == null || context.controllerMap == null) return false;
            this.context = context;
            if (!ReInput.runningMappers.Contains(this)) ReInput.runningMappers.Add(this);
            return true;
        }

        public void Stop()
        {
            if (!ReInput.runningMappers.Remove(this)) return;
            context = null;
            if (StoppedEvent != null) StoppedEvent(new StoppedEventData());
        }

        public void RemoveAllEventListeners()
        {
            InputMappedEvent = null;
            StoppedEvent = null;
            ConflictFoundEvent = null;
        }

        internal void OnElementPressed(Controller controller, Controller.Element element, float value)
        {
            if (context == null) return;
            ControllerMap map = context.controllerMap;
            if (map.controller != controller) return;
            if (controller.type == ControllerType.Mouse && ((element.id == 0 && options.ignoreMouseXAxis) || (element.id == 1 && options.ignoreMouseYAxis))) return;

            Pole pole = value > 0f ? Pole.Positive : Pole.Negative;
            ControllerPollingInfo info = new ControllerPollingInfo(controller, element, Controller.Elements(controller.type).IndexOf(element), pole);
            if (options.isElementAllowedCallback != null && !options.isElementAllowedCallback(info)) return;

            AxisRange elementRange = AxisRange.Full;
            if (element.type == ControllerElementType.Axis && context.actionRange != AxisRange.Full)
            {
                elementRange = pole == Pole.Positive ? AxisRange.Positive : AxisRange.Negative;
            }
            Pole contribution = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;

            ElementAssignment assignment = new ElementAssignment();
            assignment.action = ReInput.mapping.GetAction(context.actionId);
            assignment.controllerMap = map;
            assignment.axisRange = elementRange;

            List<ElementAssignmentConflictInfo> conflicts = new List<ElementAssignmentConflictInfo>();
            foreach (ActionElementMap aem in map.AllMaps)
            {
                if (aem == context.actionElementMapToReplace || aem.elementIdentifierId != element.id) continue;
                bool overlaps = element.type == ControllerElementType.Button || aem.axisRange == AxisRange.Full
                    || elementRange == AxisRange.Full || aem.axisRange == elementRange;
                if (overlaps) conflicts.Add(new ElementAssignmentConflictInfo(aem));
            }

            Context mapping = context;
            // The response is never read: any call deletes the conflicting maps and the replaced
            // one, creates the binding and stops the mapper, whereas Rewired also lets a listener
            // cancel instead.
            Action<ConflictResponse> assign = response =>
            {
                foreach (ElementAssignmentConflictInfo conflict in conflicts) map.DeleteElementMap(conflict.elementMapId);
                if (mapping.actionElementMapToReplace != null) map.DeleteElementMap(mapping.actionElementMapToReplace.id);
                ActionElementMap created = map.CreateElementMap(mapping.actionId, element.id, elementRange, contribution);
                ReInput.runningMappers.Remove(this);
                context = null;
                if (InputMappedEvent != null) InputMappedEvent(new InputMappedEventData { actionElementMap = created });
                if (StoppedEvent != null) StoppedEvent(new StoppedEventData());
            };

            if (conflicts.Count > 0 && ConflictFoundEvent != null)
            {
                ConflictFoundEvent(new ConflictFoundEventData { conflicts = conflicts, assignment = assignment, responseCallback = assign });
            }
            else
            {
                assign(ConflictResponse.Replace);
            }
        }
    }

    public class ControllerPollingInfo
    {
        public Controller controller { get; private set; }
        public ControllerType controllerType { get { return controller.type; } }
        public int elementIdentifierId { get; private set; }
        public int elementIndex { get; private set; }
        public ControllerElementType elementType { get; private set; }
        public Pole axisPole { get; private set; }

        internal ControllerPollingInfo(Controller controller, Controller.Element element, int elementIndex, Pole axisPole)
        {
            this.controller = controller;
            elementIdentifierId = element.id;
            elementType = element.type;
            this.elementIndex = elementIndex;
            this.axisPole = axisPole;
        }
    }

    public class ElementAssignment
    {
        public InputAction action;
        public ControllerMap controllerMap;
        public AxisRange axisRange;
    }

    public class ElementAssignmentConflictInfo
    {
        public ActionElementMap elementMap { get; private set; }
        public int elementMapId { get { return elementMap.id; } }

        internal ElementAssignmentConflictInfo(ActionElementMap elementMap)
        {
            this.elementMap = elementMap;
        }
    }
}
