/*
 * Shared radio constants: button identifiers, the manufacturer ID, ESN and zone label sizes, zone
 * and channel limits, display kinds, busy-channel mode codes, and the masks and labels used when
 * showing channel data.
 */
namespace CommonMirevel
{
    public class RadioDefs
    {
        /// <summary>
        /// COUNT is last, so its value, 11, equals the number of real buttons and can size
        /// per-button arrays.
        /// </summary>
        public enum ButtonType {   LEFT_TOGGLE, RIGHT_TOGGLE, COLLAR_SWITCH, ORANGE, SIDE_TOP, SIDE_BOTTOM, DIAMOND, UP_ARROW, DOWN_ARROW, SQUARE, SIDE_MIDDLE, COUNT
        };

        public const byte MIREVEL_MFID = 0x10;
        public const int ESN_LENGTH_IN_BYTES = 8;
        public const byte ZONE_LABEL_MAX_SIZE = 14;

        public const byte MAX_ZONES = 32;
        public const byte MAX_CHANNELS = 16;
        public const byte DISP_S_TEK = 1;
        public const byte DISP_PHOENIX = 2;
        public const uint BUSY_CHAN_MODE_OFF = 0x00; // Every transmit will transmit RF.
        public const uint BUSY_CHAN_MODE_INDICATE = 0x01;
        public const uint BUSY_CHAN_MODE_LOCKOUT = 0x02;
        public const uint BUSY_CHAN_MODE_OVERRIDE = 0x03;

        public const string STRING_BUTTON_ASSIGNED = "[B]";
        public const string STRING_CONV_TGID_MASK = "00000";
        public const string STRING_FREQUENCY_MASK = "000.00000";
        public const string STRING_FREQUENCY_PROMPT = "0";
        public const string STRING_MENU_ASSIGNED = "[M]";
        public const string STRING_PICKLIST_INDEX_MASK = "00";
        public const string STRING_TALK_GROUP = "Talk Group";
        public const string STRING_USE_MAIN_CHANNEL = "Use MAIN Channel";
    }
}
