/*
 * Integer action IDs for the Rewired input system, each tagged with a category and a display name
 * so code can refer to actions by constant. The IDs are not in order and have gaps, so each must
 * match the Rewired input configuration rather than be counted. The actions fall into the Default,
 * debug and ui categories, which match the Category constants 0, 2 and 3.
 */
using Rewired.Dev;

namespace RewiredConsts {
    public static class Action {
        /// <summary>
        /// Movement is split into two axis actions, X at 2 and Y at 3.
        /// </summary>
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Move X")]
        public const int Move_X = 2;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Move Y")]
        public const int Move_Y = 3;
        /// <summary>
        /// Beak and Honk hold the lowest IDs, 0 and 1, though they are declared after the movement
        /// axes.
        /// </summary>
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Beak")]
        public const int Beak = 0;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Honk")]
        public const int Honk = 1;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Crouch")]
        public const int Crouch = 4;
        /// <summary>
        /// Camera and Run are 7 and 8; 5 and 6 belong to no action here.
        /// </summary>
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Camera")]
        public const int Camera = 7;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Run")]
        public const int Run = 8;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="FlapAxis")]
        public const int FlapAxis = 9;
        /// <summary>
        /// pause and goals, at 13 and 14, sit between the debug IDs 10 to 12 and the ui IDs that
        /// start at 15.
        /// </summary>
        [ActionIdFieldInfo(categoryName="Default", friendlyName="pause")]
        public const int pause = 13;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="goals")]
        public const int goals = 14;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="ZoomIn")]
        public const int ZoomIn = 22;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="MouseMove")]
        public const int MouseMove = 35;
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Dummy")]
        public const int Dummy = 38;
        /// <summary>
        /// Esc, at 40, is the highest action ID listed.
        /// </summary>
        [ActionIdFieldInfo(categoryName="Default", friendlyName="Esc")]
        public const int Esc = 40;
        /// <summary>
        /// The friendly name reads tubo, but it is display only; code refers to ID 10 as turbo.
        /// </summary>
        [ActionIdFieldInfo(categoryName="debug", friendlyName="tubo")]
        public const int turbo = 10;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="slowmo")]
        public const int slowmo = 11;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="deactivate")]
        public const int deactivate = 12;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="Plus")]
        public const int Plus = 19;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="Minus")]
        public const int Minus = 20;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="DebugSwitch")]
        public const int DebugSwitch = 21;
        /// <summary>
        /// The friendly name Action0 is display only; code refers to ID 23 as teleportUp.
        /// </summary>
        [ActionIdFieldInfo(categoryName="debug", friendlyName="Action0")]
        public const int teleportUp = 23;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="teleportDown")]
        public const int teleportDown = 24;
        [ActionIdFieldInfo(categoryName="debug", friendlyName="rapture")]
        public const int rapture = 34;
        /// <summary>
        /// The D-pad IDs do not follow declaration order: Up is 15, Right 16, Left 17 and Down 18.
        /// </summary>
        [ActionIdFieldInfo(categoryName="ui", friendlyName="DPadUp")]
        public const int DPadUp = 15;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="DPadDown")]
        public const int DPadDown = 18;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="DPadLeft")]
        public const int DPadLeft = 17;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="DPadRight")]
        public const int DPadRight = 16;
        /// <summary>
        /// UIStickY and UIStickX use 26 and 28; 27 is not among these actions.
        /// </summary>
        [ActionIdFieldInfo(categoryName="ui", friendlyName="UIStickY")]
        public const int UIStickY = 26;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="UIStickX")]
        public const int UIStickX = 28;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="UIConfirm")]
        public const int UIConfirm = 32;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="UIBack")]
        public const int UIBack = 33;
        [ActionIdFieldInfo(categoryName="ui", friendlyName="UITertiary")]
        public const int UITertiary = 37;
        /// <summary>
        /// The constant UIScroll carries the friendly name UI Mouse Scroll, at ID 39.
        /// </summary>
        [ActionIdFieldInfo(categoryName="ui", friendlyName="UI Mouse Scroll")]
        public const int UIScroll = 39;
    }
}
