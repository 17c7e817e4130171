/*
 * Rewired action-category IDs. Default, debug and ui (0, 2 and 3) match the category names on the
 * Action constants, and the values are not in order.
 */
namespace RewiredConsts {
    public static class Category {
        public const int Default = 0;
        public const int moveStickL = 9;
        public const int moveStickR = 10;
        public const int debug = 2;
        public const int ui = 3;
        public const int uiRStick = 8;
        public const int uiYesNoDefault = 4;
        public const int uiYesNoSwapped = 5;
        public const int donotrebind = 7;
    }
}
