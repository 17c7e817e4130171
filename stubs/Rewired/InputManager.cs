// Stand-in for the Rewired input library's Input Manager: not Rewired. The scene object that holds a
// game's input setup (players, actions, input behaviours, map categories, layouts and controller maps)
// and starts the library with it when it wakes.
namespace Rewired
{
    public class InputManager : UnityEngine.MonoBehaviour
    {
        // A player: the keyboard and mouse it is given at the start, and the maps it loads for a
        // controller of each type (a joystick's when one is given to it), enabled or not.
        public class PlayerDefinition
        {
            public int id;
            public string name;
            public bool assignKeyboard;
            public bool assignMouse;
            public MapLoad[] defaultMaps;
        }

        public class MapLoad
        {
            public ControllerType controllerType;
            public int categoryId;
            public int layoutId;
            public bool enabled;
        }

        public class MapCategory
        {
            public int id;
            public string name;
        }

        // A layout of one controller type.
        public class Layout
        {
            public ControllerType controllerType;
            public int id;
            public string name;
        }

        // The map of a controller type for a category and layout: which element drives which action.
        public class MapDefinition
        {
            public ControllerType controllerType;
            public int categoryId;
            public int layoutId;
            public ElementBinding[] bindings;
        }

        public class ElementBinding
        {
            public int actionId;
            public int elementIdentifierId;
            public AxisRange axisRange;
            public Pole axisContribution;
        }

        public PlayerDefinition[] players;
        public InputAction[] actions;
        public InputBehavior[] behaviors;
        public MapCategory[] mapCategories;
        public Layout[] layouts;
        public MapDefinition[] maps;

        void Awake()
        {
            ReInput.Initialize(this);
        }
    }
}
