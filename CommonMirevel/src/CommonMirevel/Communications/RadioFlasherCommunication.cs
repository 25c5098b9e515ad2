/*
 * Defines three enums: opcode, subcode and length numbered 0 to 2, the encryption device kinds,
 * and FIPSCOMFailureCode results, which alone are internal to the assembly.
 */
using System.Timers;

namespace CommonMirevel.Communications
{
    public enum Opcodes
    {
        OPCODE_INDEX = 0,
        SUBCODE_INDEX = 1,
        LENGTH = 2
    };

    public enum EncryptionDevice
    {
        UNKNOWN = 0,
        LEGACY = 1,
        CACE = 2
    };

    internal enum FIPSCOMFailureCode
    {
        NONE = 0,
        UNABLE_TO_START = 1,
        BAD_SIGNATURE = 2,
        BAD_DATA_BLOCK = 3,
        INVALID_FILE = 4,
        TIMEOUT = 5
    };
}
