// Stand-in for the Rewired input library's enums (ControllerType, Pole, AxisRange, ...): not Rewired.
namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public enum ControllerElementType { Axis, Button }

    public enum Pole { Positive, Negative }

    public enum AxisRange { Full, Positive, Negative }

    public enum AxisType { None, Normal, Split }

    /// <summary>
    /// Only these keys, numbered in order from None = 0; Rewired has many more.
    /// </summary>
    public enum KeyboardKeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Space, Return, Escape, Backspace, Tab,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
