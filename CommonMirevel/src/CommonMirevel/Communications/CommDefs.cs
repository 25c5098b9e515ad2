/*
 * Collects the numeric vocabulary of the radio link: sizes, limits, a timeout, marker bytes, and
 * the opcode, subcode and command-type bytes that the PC and the radio exchange. CommDefs holds
 * transport-level sizes and marker bytes. CommandDefs holds the CommandResult and CommandSetting
 * enums and the command bytes, grouped under an opcode or a CCT_ command type. The same numbers
 * recur across groups, so a subcode or command byte only names a command when it is read together
 * with the opcode or type it belongs to. Every member is a compile-time const, so its value is
 * copied into each assembly that references it when that assembly is built, and a change here
 * needs those callers rebuilt as well.
 */
using System;

namespace CommonMirevel.Communications
{
    /// <summary>
    /// Transport-level sizes, limits and marker bytes; every member is a public const, so the class
    /// holds no state and needs no instance for its values.
    /// </summary>
    public class CommDefs
    {
        /// <summary>
        /// 32768 bytes is 8 blocks of FILE_BLOCK_SIZE (8 × 4096), and it also equals
        /// COM_JAYHAWK_MAX_BLOCKS × COM_JAYHAWK_MAX_BLOCK_SIZE_IN_BYTES (128 × 256).
        /// </summary>
        public const int EE_PROM_SIZE = 32768;
        /// <summary>
        /// At 4096 bytes per block, a 10,000-byte file spans three blocks, and the last block holds
        /// 10,000 − 2 × 4096 = 1808 bytes.
        /// </summary>
        public const int FILE_BLOCK_SIZE = 4096;        // always 4k
        /// <summary>
        /// 4 × 1024 × 1024 = 4,194,304 bytes, which is exactly 1024 blocks of FILE_BLOCK_SIZE; the
        /// product is folded at compile time and fits well inside int.
        /// </summary>
        public const int MAX_PARMS_FILE_SIZE = 4 * 1024 * 1024;
        /// <summary>
        /// One fixed message length of 148 bytes; nothing in this class varies it by opcode.
        /// </summary>
        public const int MESSAGE_SIZE = 148;
        /// <summary>
        /// The product evaluates to 4000 ms, which is four seconds.
        /// </summary>
        public const int TIMEOUT_IN_MS = (1000*4);
        /// <summary>
        /// A 1 ms delay, 4000 times shorter than TIMEOUT_IN_MS.
        /// </summary>
        public const int READ_RESPONSE_DELAY_IN_MS = 1;
        /// <summary>
        /// The upload and download alignment files have different byte counts (515 and 262), so the
        /// transfer direction has to be known before a length is checked against either.
        /// </summary>
        public const int ALIGNMENT_FILE_SIZE_UPLOAD = 515;
        public const int ALIGNMENT_FILE_SIZE_DOWNLOAD = 262;
        /// <summary>
        /// The three marker bytes 0x80–0x82 all have the high bit set, so none of them falls in the
        /// range 0x00–0x7F.
        /// </summary>
        public const Byte CHAR_SOF = 0x80;
        public const Byte CHAR_EOF = 0x81;
        public const Byte CHAR_EIF = 0x82;
        /// <summary>
        /// Each E-prefixed value equals the marker declared three lines above it with the high bit
        /// cleared: 0x80 &amp; 0x7F = 0x00, 0x81 &amp; 0x7F = 0x01 and 0x82 &amp; 0x7F = 0x02.
        /// </summary>
        public const Byte CHAR_ESOF = 0x00;
        public const Byte CHAR_EEOF = 0x01;
        public const Byte CHAR_EEIF = 0x02;

        /// <summary>
        /// 128 blocks of 256 bytes give 32768 bytes, the same total as EE_PROM_SIZE.
        /// </summary>
        public const int COM_JAYHAWK_MAX_BLOCK_SIZE_IN_BYTES = 256;
        public const int COM_JAYHAWK_MAX_BLOCKS = 128;

        /// <summary>
        /// Message IDs run from 0 through 63, which is 64 values and fits in six bits; at
        /// COM_QUAVITEC_ZONES_PER_MESSAGE zones each, that covers 64 × 8 = 512 zones.
        /// </summary>
        public const Byte COM_QUAVITEC_MAX_MESSAGE_ID = 63;
        public const Byte COM_QUAVITEC_ZONES_PER_MESSAGE = 8;

        // 64 or 36
        public const Byte COM_QUAVITEC_MESSAGE_NUM_CMDS_START_INDEX = 3;

        // 6 or 8
        public const Byte COM_QUAVITEC_MESSAGE_LENGTH_START_INDEX = 4;
    }

    /// <summary>
    /// The command vocabulary: two enums, followed by byte constants grouped by opcode or by CCT_
    /// command type.
    /// </summary>
    public class CommandDefs
    {
        /// <summary>
        /// Members take the implicit values 0 through 7 in declaration order, so CR_SUCCESS is 0
        /// and default(CommandResult) reads as success. Inserting a member in the middle renumbers
        /// every member after it.
        /// </summary>
        public enum CommandResult
        {
            CR_SUCCESS,
            CR_FAIL,
            CR_FAIL_BAD_PARAMETER,
            CR_FAIL_OUT_OF_CHANNELS,
            CR_NOT_IMPLEMENTED,
            /// <summary>
            /// CR_LOG_EMPTY (5) and CR_LOG_EXPORT_DONE (7) are outcomes separate from the CR_FAIL
            /// values, so a caller that tests only for CR_SUCCESS counts them as non-success.
            /// </summary>
            CR_LOG_EMPTY,
            CR_WRONG_PROTOCOL,
            CR_LOG_EXPORT_DONE,
        };

        /// <summary>
        /// CS_OFF is 0 and CS_ON is 1, so a 0 or 1 byte casts directly to a member; any other byte
        /// value casts to an undefined member without throwing an exception.
        /// </summary>
        public enum CommandSetting
        {
            CS_OFF,
            CS_ON,
        };



        /////////////////////////////////////////////////////////////////////////
        // DEFINES                                                      
        /////////////////////////////////////////////////////////////////////////

        public const Byte FILE_LENGTH_BUFFER_SIZE = 4;

        // codeupdate comands opcodes and subcodes
        public const Byte CODE_UPDATE_OPCODE = 0x00;
        /// <summary>
        /// Code update subcodes run 0x00–0x07 in hex and then continue in decimal at 8, 9 and 10
        /// (0x08–0x0A), so the range has no gaps.
        /// </summary>
        public const Byte CODE_UPDATE_SUBCODE_START_FIPSCOM = 0x00;
        /// <summary>
        /// The plain ACK/NACK (0x01/0x02) and START_FIPSCOM_ACK/NACK (8/9) are separate values, so
        /// each pair must be compared against its own constants.
        /// </summary>
        public const Byte CODE_UPDATE_SUBCODE_ACK = 0x01;
        public const Byte CODE_UPDATE_SUBCODE_NACK = 0x02;
        public const Byte CODE_UPDATE_SUBCODE_PORTTION_OF_CODE = 0x03;
        /// <summary>
        /// The signature verify request and its result sit at adjacent values, 0x04 and 0x05.
        /// </summary>
        public const Byte CODE_UPDATE_SUBCODE_FIPSCOM_SIGNATURE_VERIFY = 0x04;
        public const Byte CODE_UPDATE_SUBCODE_FIPSCOM_SIGNATURE_RESULT = 0x05;
        public const Byte CODE_UPDATE_SUBCODE_END = 0x06;
        public const Byte CODE_UPDATE_SUBCODE_CANCEL = 0x07;
        public const Byte CODE_UPDATE_SUBCODE_START_FIPSCOM_ACK = 8;
        public const Byte CODE_UPDATE_SUBCODE_START_FIPSCOM_NACK = 9;
        public const Byte CODE_UPDATE_SUBCODE_PORTION_OF_CACE_CODE = 10;   // Portion of UI Option File Code at Compass

        // parameters commands opcodes and subcodes
        public const Byte PARMS_OPCODE = 0x01;

        /// <summary>
        /// Download subcodes use 0x00–0x05. The upload group below reuses 0x01–0x05 for ACK, NACK,
        /// DATA, END and CANCEL, and only its start value, 0x06, is its own.
        /// </summary>
        public const Byte PARMS_SUBCODE_DOWNLOAD_START = 0x00;
        public const Byte PARMS_SUBCODE_DOWNLOAD_ACK = 0x01;
        public const Byte PARMS_SUBCODE_DOWNLOAD_NACK = 0x02;
        public const Byte PARMS_SUBCODE_DOWNLOAD_DATA = 0x03;
        public const Byte PARMS_SUBCODE_DOWNLOAD_END = 0x04;
        public const Byte PARMS_SUBCODE_DOWNLOAD_CANCEL = 0x05;

        /// <summary>
        /// Because upload replies share their values with download replies, a 0x03 under
        /// PARMS_OPCODE is DATA in either direction; only the start that began the exchange (0x00
        /// or 0x06) tells the two apart.
        /// </summary>
        public const Byte PARMS_SUBCODE_UPLOAD_START = 0x06;
        public const Byte PARMS_SUBCODE_UPLOAD_ACK = 0x01;
        public const Byte PARMS_SUBCODE_UPLOAD_NACK = 0x02;
        public const Byte PARMS_SUBCODE_UPLOAD_DATA = 0x03;
        public const Byte PARMS_SUBCODE_UPLOAD_END = 0x04;
        public const Byte PARMS_SUBCODE_UPLOAD_CANCEL = 0x05;

        // remote commands opcodes and subcodes
        public const Byte REMOTE_OPCODE = 0x02;
        /// <summary>
        /// Remote subcodes form an unbroken run 0x00–0x0B, and requests sit next to their replies:
        /// IS_ALIVE 0x00 and YES_ALIVE 0x01, battery request 0x0A and response 0x0B.
        /// </summary>
        public const Byte REMOTE_SUBCODE_IS_ALIVE = 0x00;
        public const Byte REMOTE_SUBCODE_YES_ALIVE = 0x01;
        /// <summary>
        /// Press and release events come in adjacent pairs: PTT 0x02/0x03 and key 0x06/0x07.
        /// </summary>
        public const Byte REMOTE_SUBCODE_PTT_PRESSED = 0x02;
        public const Byte REMOTE_SUBCODE_PTT_RELEASED = 0x03;
        public const Byte REMOTE_SUBCODE_CHANNEL_CHANGE = 0x04;
        /// <summary>
        /// The remote group acknowledges with 0x05. The code update, parameter, trace, radio test,
        /// options and site monitor groups use 0x01 as ACK instead.
        /// </summary>
        public const Byte REMOTE_SUBCODE_ACK = 0x05;
        public const Byte REMOTE_SUBCODE_KEY_PRESS = 0x06;
        public const Byte REMOTE_SUBCODE_KEY_RELEASE = 0x07;
        public const Byte REMOTE_SUBCODE_BACKLIGHT_STATE = 0x08;
        public const Byte REMOTE_SUBCODE_HANGUP_MIC_STATE = 0x09;
        public const Byte REMOTE_SUBCODE_BATTERY_LEVEL_REQUEST = 0x0A;
        public const Byte REMOTE_SUBCODE_BATTERY_LEVEL_RESPONSE = 0x0B;

        // trace commands opcodes and subcodes
        public const Byte TRACE_OPCODE = 0x03;
        /// <summary>
        /// Trace subcodes run 0x00–0x10 with no gaps. The first six (start, ack, nack, data, end,
        /// cancel at 0x00–0x05) follow the same numbering as the PARMS and OPTIONS download groups.
        /// </summary>
        public const Byte TRACE_SUBCODE_START_UPLOAD = 0x00;
        public const Byte TRACE_SUBCODE_ACK = 0x01;
        public const Byte TRACE_SUBCODE_NACK = 0x02;
        public const Byte TRACE_SUBCODE_PORTION_OF_DATA = 0x03;
        public const Byte TRACE_SUBCODE_END_TRACE_UPLOAD = 0x04;
        public const Byte TRACE_SUBCODE_CANCEL = 0x05;
        /// <summary>
        /// Starting, stopping and clearing the trace itself (0x06–0x08) use values separate from
        /// the upload steps above.
        /// </summary>
        public const Byte TRACE_SUBCODE_START_TRACE = 0x06;
        public const Byte TRACE_SUBCODE_STOP_TRACE = 0x07;
        public const Byte TRACE_SUBCODE_CLEAR_TRACE = 0x08;
        /// <summary>
        /// Request and response pairs take consecutive values: data length 0x09/0x0A, field info
        /// 0x0B/0x0C and protocol version 0x0D/0x0E.
        /// </summary>
        public const Byte TRACE_SUBCODE_DATA_LENGTH_REQUEST = 0x09;
        public const Byte TRACE_SUBCODE_DATA_LENGTH_RESPONSE = 0x0A;
        public const Byte TRACE_SUBCODE_FIELD_INFO_REQUEST = 0x0B;
        public const Byte TRACE_SUBCODE_FIELD_INFO_RESPONSE = 0x0C;
        public const Byte TRACE_SUBCODE_TRACE_PROTOCOL_VERSION_REQUEST = 0x0D;
        public const Byte TRACE_SUBCODE_TRACE_PROTOCOL_VERSION_RESPONSE = 0x0E;
        /// <summary>
        /// Enable and disable are two separate subcodes, 0x0F and 0x10.
        /// </summary>
        public const Byte TRACE_SUBCODE_TRACE_ENABLE_RCH_TRACE_MODE = 0x0F;
        public const Byte TRACE_SUBCODE_TRACE_DISABLE_RCH_TRACE_MODE = 0x10;

        // config commands opcodes and subcodes
        public const Byte CONFIG_OPCODE = 0x04;
        /// <summary>
        /// Config subcodes run 0x00–0x1F with no gaps and continue in decimal at 32 and 33 (0x20,
        /// 0x21). A reply usually sits one above its GET request, as with SW version 0x00 → 0x01.
        /// </summary>
        public const Byte CONFIG_SUBCODE_GET_SW_VERSION = 0x00;
        public const Byte CONFIG_SUBCODE_SW_VERSION = 0x01;
        public const Byte CONFIG_SUBCODE_GET_DSP_VERSION = 0x02;
        public const Byte CONFIG_SUBCODE_DSP_VERSION = 0x03;
        public const Byte CONFIG_SUBCODE_GET_FILE_VERSION = 0x04;
        public const Byte CONFIG_SUBCODE_FILE_VERSION = 0x05;
        public const Byte CONFIG_SUBCODE_GET_FILE_LENGTH = 0x06;
        public const Byte CONFIG_SUBCODE_FILE_LENGTH = 0x07;
        public const Byte CONFIG_SUBCODE_GET_BSP_VERSION = 0x08;
        public const Byte CONFIG_SUBCODE_BSP_VERSION = 0x09;
        public const Byte CONFIG_SUBCODE_GET_BAND = 0x0A;
        public const Byte CONFIG_SUBCODE_BAND = 0x0B;
        /// <summary>
        /// The pairing breaks here: the inhibited-state request is 0x0C, but its reply is 0x0F,
        /// because 0x0D and 0x0E hold the PCB revision pair.
        /// </summary>
        public const Byte CONFIG_SUBCODE_GET_RADIO_INHIBITED = 0x0C;
        public const Byte CONFIG_SUBCODE_GET_PCB_REVISION = 0x0D;
        public const Byte CONFIG_SUBCODE_PCB_REVISION = 0x0E;
        public const Byte CONFIG_SUBCODE_RADIO_INHIBITED = 0x0F;
        public const Byte CONFIG_SUBCODE_GET_DATE_OF_MANUFACTURE = 0x10;
        public const Byte CONFIG_SUBCODE_DATE_OF_MANUFACTURE = 0x11;
        /// <summary>
        /// This group's acknowledgement value is 0x12.
        /// </summary>
        public const Byte CONFIG_SUBCODE_CONFIGURATION_ACK = 0x12;
        public const Byte CONFIG_SUBCODE_GET_FIPSCOM_BOOTLOADER_DATE_CODE = 0x13;
        public const Byte CONFIG_SUBCODE_FIPSCOM_BOOTLOADER_DATE_CODE = 0x14;
        public const Byte CONFIG_SUBCODE_GET_FIPSCOM_APPLICATION_DATE_CODE = 0x15;
        public const Byte CONFIG_SUBCODE_FIPSCOM_APPLICATION_DATE_CODE = 0x16;
        /// <summary>
        /// Setting and reading the ESN use different subcodes, 0x17 and 0x18, and 0x19 is named for
        /// the value itself.
        /// </summary>
        public const Byte CONFIG_SUBCODE_SET_ESN = 0x17;
        public const Byte CONFIG_SUBCODE_GET_ESN = 0x18;
        public const Byte CONFIG_SUBCODE_ESN = 0x19;
        public const Byte CONFIG_SUBCODE_GET_RELEASE_VERSION_STRING = 0x1A;
        public const Byte CONFIG_SUBCODE_RELEASE_VERSION_STRING = 0x1B;
        public const Byte CONFIG_SUBCODE_GET_RADIO_IS_MOBILE = 0x1C;
        public const Byte CONFIG_SUBCODE_RADIO_IS_MOBILE = 0x1D;
        public const Byte CONFIG_SUBCODE_GET_ENCRYPTION_DEVICE = 0x1E;
        public const Byte CONFIG_SUBCODE_ENCRYPTION_DEVICE = 0x1F;
        /// <summary>
        /// 32 and 33 in decimal are 0x20 and 0x21, directly after ENCRYPTION_DEVICE at 0x1F.
        /// </summary>
        public const Byte CONFIG_SUBCODE_GET_CACE_VERSION = 32;
        public const Byte CONFIG_SUBCODE_CACE_VERSION = 33;   // Shawnee UHF2 Band AES device version is supported.

        // data alignment commands opcodes and subcode
        public const Byte DATA_ALIGNMENT_OPCODE = 0x05;
        //PC aligns the radio by sending upload and download commands. 
        //For each command PC informs the radio the subcodes with necessary parameters attached.

        // alignment procedure opcodes and subcodes
        public const Byte ALIGNMENT_PROCEDURES_OPCODE = 0x06;
        /// <summary>
        /// Alignment procedure subcodes run 0x00–0x18 with no gaps. The start has its own ACK at
        /// 0x02, and the group's generic ACK/NACK sit at 0x0B/0x0C.
        /// </summary>
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_START_ALIGNMENT = 0x00;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_STOP_ALIGNMENT = 0x01;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_START_ALIGNMENT_ACK = 0x02;
        /// <summary>
        /// Requests sit next to their responses: TUNE_IF 0x03/0x04, READ_RSSI 0x05/0x06, squelch
        /// average 0x07/0x08 and READ_ADC_VALUE 0x0E/0x0F.
        /// </summary>
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_TUNE_IF = 0x03;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_TUNE_IF_RESPONSE = 0x04;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_READ_RSSI = 0x05;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_READ_RSSI_RESPONSE = 0x06;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_REQUEST_SQUELCH_AVERAGE = 0x07;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_SQUELCH_AVERAGE = 0x08;
        /// <summary>
        /// Entering and exiting transmit pair up at 0x09/0x0A, while ENTER_RECEIVE stands apart at
        /// 0x10.
        /// </summary>
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_ENTER_TRANSMIT = 0x09;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_EXIT_TRANSMIT = 0x0A;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_GENERIC_ACK = 0x0B;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_GENERIC_NACK = 0x0C;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_SET_RF_PARAMETER = 0x0D;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_READ_ADC_VALUE = 0x0E;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_ADC_VALUE = 0x0F;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_ENTER_RECEIVE = 0x10;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_GENERATE_TEST_PATTERN = 0x11;
        /// <summary>
        /// Audio open/close pairs are 0x12/0x13 and, for carrier detect, 0x17/0x18.
        /// </summary>
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_OPEN_AUDIO = 0x12;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_CLOSE_AUDIO = 0x13;
        /// <summary>
        /// The PA fault report (0x14) and disabling its detection (0x15) are adjacent.
        /// </summary>
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_PA_FAULT = 0x14;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_DISABLE_PA_FAULT_DETECTION = 0x15;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_ENTER_MOBILE_TOUCHSCREEN_CALIBRATION = 0x16;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_OPEN_CARRIER_DETECT_AUDIO = 0x17;
        public const Byte ALIGNMENT_PROCEDURES_SUBCODE_CLOSE_CARRIER_DETECT_AUDIO = 0x18;

        // radio tests opcodes and subcodes
        //Use these commands to test the Radio. 
        //For example, write Test Pattern and Data into File System and check the result, or write some Parameters into EEPROM and check if they are written properly, etc. 
        public const Byte RADIO_TESTS_OPCODE = 0x07;
        /// <summary>
        /// Radio test subcodes run 0x00–0x08. The quieter file transfer has its own ACK at 0x05,
        /// separate from the test ACK at 0x01.
        /// </summary>
        public const Byte RADIO_TESTS_SUBCODE_START_TEST = 0x00;
        public const Byte RADIO_TESTS_SUBCODE_ACK = 0x01;
        public const Byte RADIO_TESTS_SUBCODE_NACK = 0x02;
        public const Byte RADIO_TESTS_SUBCODE_STOP_TEST = 0x03;
        /// <summary>
        /// The quieter file sequence occupies 0x04–0x07 in the order start, ack, portion, end.
        /// </summary>
        public const Byte RADIO_TESTS_SUBCODE_START_QUIETER_FILE_UPLOAD = 0x04;
        public const Byte RADIO_TESTS_SUBCODE_QUIETER_FILE_ACK = 0x05;
        public const Byte RADIO_TESTS_SUBCODE_PORTION_OF_QUIETER_FILE = 0x06;
        public const Byte RADIO_TESTS_SUBCODE_END_OF_QUIETER_FILE = 0x07;
        public const Byte RADIO_TESTS_SUBCODE_BER_REPORT = 0x08;

        // options commands opcodes and subcodes
        public const Byte OPTIONS_OPCODE = 0x08;
        /// <summary>
        /// Options use exactly the same values as the PARMS group: download 0x00–0x05, upload start
        /// 0x06, and upload replies reusing 0x01–0x05.
        /// </summary>
        public const Byte OPTIONS_SUBCODE_DOWNLOAD_START = 0x00;
        public const Byte OPTIONS_SUBCODE_DOWNLOAD_ACK = 0x01;
        public const Byte OPTIONS_SUBCODE_DOWNLOAD_NACK = 0x02;
        public const Byte OPTIONS_SUBCODE_DOWNLOAD_DATA = 0x03;
        public const Byte OPTIONS_SUBCODE_DOWNLOAD_END = 0x04;
        public const Byte OPTIONS_SUBCODE_DOWNLOAD_CANCEL = 0x05;
        /// <summary>
        /// Only this start value separates an upload from a download; the later steps carry the
        /// same numbers in both directions.
        /// </summary>
        public const Byte OPTIONS_SUBCODE_UPLOAD_START = 0x06;
        public const Byte OPTIONS_SUBCODE_UPLOAD_ACK = 0x01;
        public const Byte OPTIONS_SUBCODE_UPLOAD_NACK = 0x02;
        public const Byte OPTIONS_SUBCODE_UPLOAD_DATA = 0x03;
        public const Byte OPTIONS_SUBCODE_UPLOAD_END = 0x04;
        public const Byte OPTIONS_SUBCODE_UPLOAD_CANCEL = 0x05;

        // Opcode 0x09 was site monitor commands.
        public const Byte SITE_MONITOR_OPCODE = 0x09;

        /// <summary>
        /// Site monitor subcodes 0x00–0x07 split into two four-member runs in the same order:
        /// start, ack, data, stop at 0x00–0x03, and the OSP reporting steps at 0x04–0x07.
        /// </summary>
        public const Byte SITE_MONITOR_SUBCODE_START = 0x00;
        public const Byte SITE_MONITOR_SUBCODE_ACK = 0x01;
        public const Byte SITE_MONITOR_SUBCODE_DATA = 0x02;
        public const Byte SITE_MONITOR_SUBCODE_STOP = 0x03;
        public const Byte SITE_MONITOR_SUBCODE_OSP_REPORTING_START = 0x04;
        public const Byte SITE_MONITOR_SUBCODE_OSP_REPORTING_ACK = 0x05;
        public const Byte SITE_MONITOR_SUBCODE_OSP_REPORTING_DATA = 0x06;
        public const Byte SITE_MONITOR_SUBCODE_OSP_REPORTING_STOP = 0x07;


        /* Currently, site monitor commands (Opcode 9) are supported in RCII Diagnostics (Opcode 15) also. */
        public const Byte RCII_DIAGNOSTICS_OPCODE = 15;
        /// <summary>
        /// The values match SITE_MONITOR_SUBCODE_* one for one at 0x00–0x03, so the same subcode
        /// byte names the same site monitor step under opcode 0x09 or opcode 15.
        /// </summary>
        public const Byte RCII_DIAGNOSTICS_SUBCODE_SITE_MONITOR_SUBCODE_START     = 0x00;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_SITE_MONITOR_SUBCODE_ACK       = 0x01;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_SITE_MONITOR_SUBCODE_DATA      = 0x02;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_SITE_MONITOR_SUBCODE_STOP      = 0x03;
        /// <summary>
        /// 0x04–0x07 reuse the values of the OSP reporting subcodes under opcode 0x09 but are named
        /// for DSP reporting, so these four differ in name between the two opcodes.
        /// </summary>
        public const Byte RCII_DIAGNOSTICS_SUBCODE_DIGITAL_DSP_REPORTING_START    = 0x04;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_DIGITAL_DSP_REPORTING_ACK      = 0x05;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_DIGITAL_DSP_REPORTING_DATA     = 0x06;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_DIGITAL_DSP_REPORTING_STOP     = 0x07;
        /// <summary>
        /// The trunking ISP request (0x08) and its ACK (0x09) extend this group past the site
        /// monitor range.
        /// </summary>
        public const Byte RCII_DIAGNOSTICS_SUBCODE_TRUNKING_SEND_ISP_REQUEST      = 0x08;
        public const Byte RCII_DIAGNOSTICS_SUBCODE_TRUNKING_SEND_ISP_REQUEST_ACK  = 0x09;

        /// <summary>
        /// 0xC7 and 0xD5 lie above the 0x00–0x0F range covered by this class's opcode constants.
        /// </summary>
        public const byte CC_JAYHAWK_READ_EE_BYTES = 0xC7;

        public const byte CC_JAYHAWK_WRITE_EE_BYTES = 0xD5;

        /// <summary>
        /// 0xFF, with all bits set, is the highest byte value.
        /// </summary>
        public const byte CC_JAYHAWK_SKIP_PACING_BYTES = 0xFF;


        // Command definitions (valid command types) ..............

        public const byte CCT_NONE = 0x00;

        /// <summary>
        /// Each result type equals its request type plus 0x10: WRITE_CONFIG 0x01 → 0x11 and
        /// READ_MFG 0x09 → 0x19. So t | 0x10 turns a request into its result, and t &amp; 0x0F gets
        /// the request back.
        /// </summary>
        public const byte CCT_WRITE_CONFIG = 0x01;
        public const byte CCT_WRITE_CONFIGRESULT = 0x11;

        public const byte CCT_READ_CONFIG = 0x02;
        public const byte CCT_READ_CONFIGRESULT = 0x12;

        public const byte CCT_WRITE_IMMEDIATE = 0x03;
        public const byte CCT_WRITE_IMMEDIATERESULT = 0x13;

        public const byte CCT_READ_IMMEDIATE = 0x04;
        public const byte CCT_READ_IMMEDIATERESULT = 0x14;

        public const byte CCT_WRITE_INTERNAL = 0x05;
        public const byte CCT_WRITE_INTERNALRESULT = 0x15;

        public const byte CCT_READ_INTERNAL = 0x06;
        public const byte CCT_READ_INTERNALRESULT = 0x16;

        public const byte CCT_FIRMWARE_UPDATE = 0x07;
        public const byte CCT_FIRMWARE_UPDATERESULT = 0x17;

        public const byte CCT_WRITE_MFG = 0x08;
        public const byte CCT_WRITE_MFGRESULT = 0x18;

        public const byte CCT_READ_MFG = 0x09;
        public const byte CCT_READ_MFGRESULT = 0x19;

        // Command definitions .....................................


        public const byte CC_NONE = 0x00;



        // Command directions ......................................

        public const byte CC_IMM_NONE = 0x00;
        /// <summary>
        /// Immediate command bytes are sparse: 0x01, 0x03, 0x04, 0x07–0x09, 0x0B–0x0E, 0x10, 0x11,
        /// 0x18–0x1A, 0x1C, 0x1E–0x27 and 0x2C. They reuse the numbers of CC_CFG_*, CC_INT_* and
        /// CC_MFG_* constants, so a byte is ambiguous without its CCT_ type.
        /// </summary>
        public const byte CC_IMM_BACKLIGHT_CONTROL = 0x01;

        /// <summary>
        /// * CC_IMM_KEYPAD_LOCK subcmdType CC_IMM_KEYPAD_LOCK | data[0] CC_SETTING_ON / CC_SETTING_OFF
        /// </summary>
        public const byte CC_IMM_KEYPAD_LOCK = 0x03;

        /// <summary>
        /// The log commands take the consecutive values 0x07–0x09.
        /// </summary>
        public const byte CC_IMM_CLEAR_LOG = 0x07;

        public const byte CC_IMM_FIRST_LOG_PAGE = 0x08;

        public const byte CC_IMM_NEXT_LOG_PAGE = 0x09;

        /// <summary>
        /// CC_IMM_CORE_VERSION
        /// empty data
        /// receive 4 data for Fips and 1 datta type as software ver
        /// </summary>
        public const byte CC_IMM_CORE_VERSION = 0x0b;

        /// <summary>
        /// CC_IMM_DSP_VERSION
        /// empty data
        /// receive 4 data for Fips and 1 datta type as DSP ver
        /// </summary>
        public const byte CC_IMM_DSP_VERSION = 0x0c;

        /// <summary>
        /// CC_IMM_DISPLAY_LIB_VERSION
        /// empty data
        /// receive 4 data for Fips and 1 datta type as DISP Lib ver
        /// </summary>
        public const byte CC_IMM_DISPLAY_LIB_VERSION = 0x0d;

        /// <summary>
        /// CC_IMM_BOOTLOADER_VERSION
        /// empty data
        /// receive 4 data for Fips and 1 datta type as Boot ver
        /// </summary>
        public const byte CC_IMM_BOOTLOADER_VERSION = 0x0e;

        /// <summary>
        /// CC_IMM_CHANNEL_NUMBER
        /// CC_IMM_CHANNEL_NUMBER | data [0] has channel number
        /// </summary>
        public const byte CC_IMM_CHANNEL_NUMBER = 0x10;

        /// <summary>
        /// CC_IMM_VOLUME_CONTROL
        /// 1 byte data 0x00:
        /// go to previous volume or 0x01 : go to next volume
        /// </summary>
        public const byte CC_IMM_VOLUME_CONTROL = 0x11;

        public const byte CC_IMM_ENTER_IMAGE_UPDATE_MODE = 0x18;

        public const byte CC_IMM_RESET_RADIO = 0x19;

        /// <summary>
        /// CC_IMM_DISABLE_UI
        /// 1 data(value: 0xaa)
        /// </summary>
        public const byte CC_IMM_DISABLE_UI = 0x1a;

        /// <summary>
        /// 0 for MIC and 1 for Switch
        /// </summary>
        public const byte CC_IMM_SPEAKER_SELECT = 0x1c;

        /// <summary>
        /// Opcode: 0x04 Subcode: 0x1e "FipsCom Version" - send this to radio to get its version, radio will send the version back 
        /// NBData : None
        /// </summary>
        public const byte CC_IMM_FIPSCOM_VERSION = 0x1e;

        /// <summary>
        /// Radio send the unit ID to PC (Sent then internal Call is rejected)
        /// </summary>
        public const byte CC_IMM_UNIT_CALL_REQUEST = 0x1F;

        /// <summary>
        /// Radio send the unit ID to PC (Sent then Emergency Call is rejected)
        /// </summary>
        public const byte CC_IMM_EMERGENCY_MODE_REQUEST = 0x20;

        /// <summary>
        /// Between Radios P25 Unit 2 Unit Call Mode Command
        /// </summary>
        public const byte CC_IMM_UNIT_CALL_MODE = 0x21;

        /// <summary>
        /// Radio Emergency Mode Command
        /// </summary>
        public const byte CC_IMM_EMERGENCY_MODE = 0x22;

        /// <summary>
        /// Between FIPS and DSP Encryption Mode Command
        /// </summary>
        public const byte CC_IMM_ENCRYPTION_MODE = 0x23;

        /// <summary>
        /// Between FIPS and DSP Test Mode Command
        /// </summary>
        public const byte CC_IMM_TEST_MODE = 0x24;

        /// <summary>
        /// Find Call Label by ID
        /// </summary>
        public const byte CC_IMM_FIND_CALL_LABEL = 0x25;

        /// <summary>
        /// Start and end of transmit are the adjacent values 0x26 and 0x27.
        /// </summary>
        public const byte CC_IMM_START_TRANSMIT = 0x26;

        public const byte CC_IMM_END_TRANSMIT = 0x27;

        /// <summary>
        /// Command to zeroizing keys at request of user in AES Encryption
        /// </summary>
        public const byte CC_IMM_ZEROIZE_KEYS = 0x2c;

        /// <summary>
        /// This constant is declared out of order: 0x04 falls between KEYPAD_LOCK 0x03 and
        /// CLEAR_LOG 0x07 and collides with no other CC_IMM_* value.
        /// </summary>
        public const byte CC_IMM_HI_SWITCH_PORT_TO_UART = 0x04;
        
        /// <summary>
        /// Configuration commands
        /// ......................
        /// </summary>
        public const byte CC_CFG_NONE = 0x00;

        /// <summary>
        /// Configuration bytes run 0x01–0x2C, then 0x32–0x39 and 0x3C–0x4F; this class assigns no
        /// name to 0x2D–0x31 or 0x3A–0x3B.
        /// </summary>
        public const byte CC_CFG_ZONE_DEFINITION = 0x01;

        public const byte CC_CFG_SPLASH_FIELDS = 0x02;

        public const byte CC_CFG_MAIN_FIELDS = 0x03;

        public const byte CC_CFG_MENU_TREE = 0x04;
        /// <summary>
        /// 12 bytes, SoftKeysAssignments_Cover_t cover
        /// </summary>
        public const byte CC_CFG_SOFT_KEY_ASSIGNMENTS = 0x05;

        /// <summary>
        /// The channel definition and its delete, insert and add operations take consecutive values
        /// 0x06–0x09, followed by the zone operations at 0x0A–0x0B.
        /// </summary>
        public const byte CC_CFG_CHANNEL_DEFINITION = 0x06;
        
        public const byte CC_CFG_CHANNEL_DELETE = 0x07;

        public const byte CC_CFG_CHANNEL_INSERT = 0x08;

        public const byte CC_CFG_CHANNEL_ADD = 0x09;

        public const byte CC_CFG_ZONE_DELETE_ALL_CHANNELS = 0x0A;

        public const byte CC_CFG_ZONE_NUMBER_OF_CHANNELS = 0x0B;

        public const byte CC_CFG_KEYPAD_EDIT_LOCKOUT_LIST = 0x0C;

        // RC_SQUELCH_OFF, RC_SQUELCH_ANALOG, RC_SQUELCH_DIGITAL, RC_SQUELCH_COMBINED 
        public const byte CC_CFG_USER_SQUELCH_MODE = 0x0d;

        public const byte CC_CFG_TX_TIMEOUT = 0x0e;

        public const byte CC_CFG_TX_SELECT_MED_HIGH_POWER = 0x0f;

        /// <summary>
        /// 0 to 60
        /// </summary>
        public const byte CC_CFG_BACKLIGHT_DURATION = 0x10;

        /// <summary>
        /// 5 bytes, char pass not null terminated
        /// </summary>
        public const byte CC_CFG_USER_PASSWORD = 0x11;

        /// <summary>
        /// Two priority slots, each a channel/zone pair: PRI1 at 0x12/0x13 and PRI2 at 0x14/0x15.
        /// Their modes have their own bytes at 0x19/0x1A.
        /// </summary>
        public const byte CC_CFG_GLOB_PRI1_CHAN = 0x12;

        public const byte CC_CFG_GLOB_PRI1_ZONE = 0x13;

        public const byte CC_CFG_GLOB_PRI2_CHAN = 0x14;

        public const byte CC_CFG_GLOB_PRI2_ZONE = 0x15;

        public const byte CC_CFG_GLOB_TX_ON_PRI1 = 0x16;

        public const byte CC_CFG_SCAN_HOLD_TIME = 0x17;

        public const byte CC_CFG_BUSY_CHAN_MODE = 0x18;

        public const byte CC_CFG_GLOB_PRI1_CHAN_MODE = 0x19;

        public const byte CC_CFG_GLOB_PRI2_CHAN_MODE = 0x1a;

        /// <summary>
        /// The pick lists occupy 0x1B–0x1E, one value per list.
        /// </summary>
        public const byte CC_CFG_CXCSS_PICKLIST = 0x1b;

        public const byte CC_CFG_NAC_PICKLIST = 0x1c;

        public const byte CC_CFG_TGID_PICKLIST = 0x1d;

        public const byte CC_CFG_KEY_PICKLIST = 0x1e;

        /// <summary>
        /// Backlight mode has one byte per mode at 0x1F–0x21, apart from the duration at 0x10.
        /// </summary>
        public const byte CC_CFG_BACKLIGHT_MODE_KEYPRESS = 0x1f;

        public const byte CC_CFG_BACKLIGHT_MODE_DISPLAY = 0x20;

        public const byte CC_CFG_BACKLIGHT_MODE_ALWAYS = 0x21;

        /// <summary>
        /// 5 bytes, char pass not null terminated
        /// </summary>
        public const byte CC_CFG_ADMIN_PASSWORD = 0x22;

        public const byte CC_CFG_CHECK_SPACE_FOR_CLONING = 0x23;

        /// <summary>
        /// Start, update and exit of the firmware update use the consecutive bytes 0x24–0x26. These
        /// are distinct from CCT_FIRMWARE_UPDATE (0x07) and CC_IMM_ENTER_IMAGE_UPDATE_MODE (0x18).
        /// </summary>
        public const byte CC_CFG_START_FIRMWARE_UPDATE = 0x24;

        public const byte CC_CFG_UPDATE_FIRMWARE = 0x25;

        public const byte CC_CFG_EXIT_FIRMWARE_UPDATE = 0x26;

        public const byte CC_CFG_REPTR_TLK_ARND = 0x27;

        public const byte CC_CFG_P25_ID = 0x28;

        public const byte CC_CFG_LAST_RXD_UNIT_ID = 0x29;

        public const byte CC_CFG_SYS_INITIALIZED_FLAG = 0x2a;

        /// <summary>
        /// Write and read to current line of contrast
        /// Write : (CC_CFG_DISPLAY_CONTRAST | Data[0] 0x00~0xff
        /// Read  : CC_CFG_DISPLAY_CONTRAST 
        /// </summary>
        public const byte CC_CFG_DISPLAY_CONTRAST = 0x2b;

        public const byte CC_CFG_MONITOR_MODE = 0x2c;

        public const byte CC_CFG_UNIT_CALL_LIST = 0x32;

        /// <summary>
        /// ANI deviation, rate and porch take the consecutive values 0x33–0x35.
        /// </summary>
        public const byte CC_CFG_ANI_DEVIATION = 0x33;

        public const byte CC_CFG_ANI_RATE = 0x34;

        public const byte CC_CFG_ANI_PORCH = 0x35;

        public const byte CC_CFG_KEY_LIST_SELECTION = 0x36;

        public const byte CC_CFG_KEY_LIST_SELECTION_FLAGS = 0x37;

        public const byte CC_CFG_BOOT_UP_PASSWORD = 0x38;

        /// <summary>
        /// Allow PC SW to get the frequency boundry of the band
        /// </summary>
        public const byte CC_CFG_GET_FREQ_BOUNDS = 0x39;

        /// <summary>
        /// 0x3A and 0x3B are skipped before this value.
        /// </summary>
        public const byte CC_CFG_XCVR_CALIBRATION = 0x3c;

        /// <summary>
        /// The emergency channel and zone form a pair at 0x3D/0x3E, in the same channel-then-zone
        /// order as the priority pairs.
        /// </summary>
        public const byte CC_CFG_EMERGENCY_CHANNEL = 0x3d;

        public const byte CC_CFG_EMERGENCY_ZONE = 0x3e;

        public const byte CC_CFG_PRI_SCAN_PERIOD = 0x3f;

        /// <summary>
        /// The ENABLE_ flags span 0x40–0x46.
        /// </summary>
        public const byte CC_CFG_ENABLE_TALKBACK_SCAN = 0x40;

        public const byte CC_CFG_ENABLE_MIXED_MODE_SCAN = 0x41;

        public const byte CC_CFG_ENABLE_UNIT_2_UNIT_CALLBACK = 0x42;

        public const byte CC_CFG_ENABLE_EMERGENCY_MODE = 0x43;

        public const byte CC_CFG_ENABLE_CLEAR_TX_WARNING = 0x44;

        public const byte CC_CFG_UNMUTE_REQUIRES_ENCRYPT_PARAMS = 0x45;

        // Don't use it becausue SILENT_MODE is now part of the Testmode 
        public const byte CC_CFG_ENABLE_SILENT_MODE                 = 0x46;

        public const byte CC_CFG_RETAIN_DIGITAL_SQ_OFF_HOOK = 0x47;

        public const byte CC_CFG_CHANGE_CURRENT_ZONE_NUMBER = 0x48;

        /// <summary>
        /// The scan modes for channel, zone and priority take 0x49–0x4B.
        /// </summary>
        public const byte CC_CFG_CHANNEL_SCAN_MODE = 0x49;

        public const byte CC_CFG_ZONE_SCAN_MODE = 0x4a;

        public const byte CC_CFG_PRI_SCAN_MODE = 0x4b;

        public const byte CC_CFG_MIXED_MODE_TX_MODE = 0x4c;

        public const byte CC_CFG_TX_SECURE_MODE = 0x4d;

        public const byte CC_CFG_SILENT_MODE = 0x4e;

        /// <summary>
        /// 0x4F is the highest configuration byte in this class.
        /// </summary>
        public const byte CC_CFG_TX_LOW_POWER = 0x4f;



        // CC_INT... internally generated command types ..............

        public const byte CC_INT_NONE = 0x00;
        /// <summary>
        /// Internal command types run 0x00–0x08 with no gaps, and each of 0x01–0x08 also appears
        /// among the CC_CFG_* values.
        /// </summary>
        public const byte CC_INT_CHAN_CHANGE = 0x01;
        public const byte CC_INT_NOP = 0x02;
        public const byte CC_INT_KEYPAD_PROG_TREE = 0x03;
        public const byte CC_INT_CHILD_TITLE = 0x04;
        public const byte CC_INT_NUM_CHILDREN = 0x05;
        public const byte CC_INT_DEFAULT_TREE = 0x06;
        public const byte CC_INT_ZONE_CHANGE = 0x07;
        public const byte CC_INT_MODE_CHANGE = 0x08;




        // CC_MFG manufacturing commands...............................


        public const byte CC_MFG_IMM_SET_DAC = 0x01;
        /// <summary>
        /// Manufacturing bytes run 0x01–0x05, skip 0x06 and 0x07, then continue 0x08–0x2E and go on
        /// in decimal at 47 and 48 (0x2F, 0x30).
        /// </summary>
        public const byte CC_MFG_IMM_GET_ADC = 0x02;
        public const byte CC_MFG_IMM_TUNE_IF = 0x03;
        public const byte CC_MFG_IMM_GET_SQUELCH = 0x04;
        public const byte CC_MFG_IMM_GET_RSSI = 0x05;
        /// <summary>
        /// The channel setup commands 0x08–0x0D each name a single parameter.
        /// </summary>
        public const byte CC_MFG_IMM_SET_CHANNEL_MODE = 0x08;
        public const byte CC_MFG_IMM_SET_BANDWIDTH = 0x09;
        public const byte CC_MFG_IMM_SET_FREQUENCY = 0x0a;
        public const byte CC_MFG_IMM_SET_CALLGUARD = 0x0b;
        public const byte CC_MFG_IMM_SET_TGID = 0x0c;
        public const byte CC_MFG_IMM_SET_NAC = 0x0d;
        /// <summary>
        /// The test modes run 0x0E–0x16, and TESTMODE_OFF at 0x17 ends the run.
        /// </summary>
        public const byte CC_MFG_IMM_TESTMODE_TX_STD = 0x0e;
        public const byte CC_MFG_IMM_TESTMODE_TX_LOW_DEV = 0x0f;
        public const byte CC_MFG_IMM_TESTMODE_TX_SYM_RATE = 0x10;
        public const byte CC_MFG_IMM_TESTMODE_TX_C4FM_FIDELITY = 0x11;
        public const byte CC_MFG_IMM_TESTMODE_TX_VERY_LOW_FREQ = 0x12;
        public const byte CC_MFG_IMM_TESTMODE_TX_IMPULSE = 0x13;
        public const byte CC_MFG_IMM_TESTMODE_TX_3KHZ = 0x14;
        public const byte CC_MFG_IMM_TESTMODE_TX_NORMAL = 0x15;
        public const byte CC_MFG_IMM_TESTMODE_RX_NORMAL = 0x16;
        public const byte CC_MFG_IMM_TESTMODE_OFF = 0x17;
        /// <summary>
        /// Calibration values run from 0x18 up to 48, with the curve entries at 0x1C–0x23 and
        /// 0x2D–0x2E.
        /// </summary>
        public const byte CC_MFG_CAL_RADIO_TYPE = 0x18;
        public const byte CC_MFG_CAL_CRYSTAL_ADJ = 0x19;
        public const byte CC_MFG_CAL_LOW_FREQ_HZ = 0x1a;
        public const byte CC_MFG_CAL_HIGH_FREQ_HZ = 0x1b;
        public const byte CC_MFG_CAL_RX_VCO_COURSE_TUNE_CURVE = 0x1c;
        public const byte CC_MFG_CAL_TX_VCO_COURSE_TUNE_CURVE = 0x1d;
        public const byte CC_MFG_CAL_RX_PD_CURVE = 0x1e;
        public const byte CC_MFG_CAL_TX_PD_CURVE = 0x1f;
        public const byte CC_MFG_CAL_VCO_MOD_CURVE = 0x20;
        public const byte CC_MFG_CAL_TX_POWER_CURVE = 0x21;
        public const byte CC_MFG_CAL_FE1_TUNE_CURVE = 0x22;
        public const byte CC_MFG_CAL_FE2_TUNE_CURVE = 0x23;
        public const byte CC_MFG_CAL_IF_TUNE_PARAMS = 0x24;
        /// <summary>
        /// The hi, mid and low power calibration levels sit at 0x25–0x27.
        /// </summary>
        public const byte CC_MFG_CAL_TX_POWER_HI = 0x25;
        public const byte CC_MFG_CAL_TX_POWER_MID = 0x26;
        public const byte CC_MFG_CAL_TX_POWER_LOW = 0x27;
        public const byte CC_MFG_CAL_TX_DEVIATION = 0x28;
        public const byte CC_MFG_CAL_WIDEBAND_SQUELCH = 0x29;
        public const byte CC_MFG_CAL_NARROWBAND_SQUELCH = 0x2a;
        public const byte CC_MFG_CAL_SERIAL_NUMBER = 0x2b;
        public const byte CC_MFG_CAL_DISPLAY_TYPE = 0x2c;
        public const byte CC_MFG_CAL_FE3_TUNE_CURVE = 0x2d;
        public const byte CC_MFG_CAL_FE4_TUNE_CURVE = 0x2e;
        /// <summary>
        /// 47 in decimal is 0x2F, directly after FE4_TUNE_CURVE at 0x2E, and 48 is 0x30.
        /// </summary>
        public const byte CC_MFG_CAL_VERSION_INFO_STRING = 47;
        public const byte CC_MFG_CAL_IF_TUNE_MATCH = 48;  // Bug2114: PC SW received CC_MFG_CAL_IF_TUNE_MATCH from DGP8X+.
    }

}
