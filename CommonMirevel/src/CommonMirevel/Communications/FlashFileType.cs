/*
 * Defines the flash file kinds, with -1 for an unrecognised type.
 */
namespace CommonMirevel.Communications
{
    public enum FlashFileType 
    { 
        UNKNOWN = -1,
        LEGACY_16K = 0, 
        LEGACY_32K = 1,
        CACE = 2
    };
}
