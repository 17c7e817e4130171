/*
 * Rewired layout IDs for each controller type. Every type has a Default of 0, and only the
 * keyboard adds a second layout, debug at 1.
 */
namespace RewiredConsts {
    public static class Layout {

        public static class CustomController {
            public const int Default = 0;
        }

        public static class Joystick {
            public const int Default = 0;
        }

        public static class Keyboard {
            public const int Default = 0;
            public const int debug = 1;
        }

        public static class Mouse {
            public const int Default = 0;
        }
    }
}
