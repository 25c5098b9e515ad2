using System;

using SavannaFlashDLLWrapper;

namespace CommonMirevel.Communications.MirevelUSB
{
    /// <summary>
    /// A Savanna radio in flash mode: it is found by its own interface class, and the driver
    /// initialises flash mode, writes image files and resets it.
    /// </summary>
    public class USBDeviceSavannaFlash : USBDevice
    {
        #region Data Fields

        /// <summary>
        /// PORTABLE is 0, and the first five values follow the order of the driver's radio kinds.
        /// POSSIBLE_LEGACY is a radio whose type could not be read.
        /// </summary>
        public enum RadioType
        {
            PORTABLE = 0,
            MOBILE,
            CONTROL_HEAD,
            HANDHELD_CONTROL_HEAD,
            PORTABLE_G2,
            BKR_9000,
            BKR_5000,
            EKL_600,
            POSSIBLE_LEGACY
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the attached flash-mode radio and opens it.
        /// </summary>
        public bool Connect()
        {
            return FindDevice(SAVANNA_FLASH_GUID) && Open();
        }

        /// <summary>
        /// Puts the radio into flash mode; 1 means success.
        /// </summary>
        public int FlashInit()
        {
            return SavannaFlashDLLProxy.ProxySavannaInit();
        }

        /// <summary>
        /// Writes one image file. The driver reports the progress maximum and each progress value
        /// through the two delegates; a result above zero means the file was flashed.
        /// </summary>
        public int FlashFileWCB(string fileName, SavannaFlashDLLProxy.ProgressDelegate getProgressMaxDelegate, SavannaFlashDLLProxy.ProgressDelegate getProgressValueDelegate)
        {
            return SavannaFlashDLLProxy.ProxySavannaFlashFileWCB(fileName, getProgressMaxDelegate, getProgressValueDelegate);
        }

        public bool Reset()
        {
            return SavannaFlashDLLProxy.ProxySavannaDeviceReset();
        }

        /// <summary>
        /// Classifies the driver's raw radio type. The four original kinds are asked of the
        /// driver; later kinds are reported by their value. A type that cannot be read, or an
        /// unknown one, is POSSIBLE_LEGACY.
        /// </summary>
        public RadioType GetRadioType()
        {
            int rawType = SavannaFlashDLLProxy.ProxySavannaGetRadioType();

            if (rawType < 0)
                return RadioType.POSSIBLE_LEGACY;
            if (SavannaFlashDLLProxy.ProxySavannaIsRadioPortable(rawType) != 0)
                return RadioType.PORTABLE;
            if (SavannaFlashDLLProxy.ProxySavannaIsRadioMobile(rawType) != 0)
                return RadioType.MOBILE;
            if (SavannaFlashDLLProxy.ProxySavannaIsRadioControlHead(rawType) != 0)
                return RadioType.CONTROL_HEAD;
            if (SavannaFlashDLLProxy.ProxySavannaIsRadioHandHeldControlHead(rawType) != 0)
                return RadioType.HANDHELD_CONTROL_HEAD;
            if (rawType >= (int)RadioType.PORTABLE_G2 && rawType < (int)RadioType.POSSIBLE_LEGACY)
                return (RadioType)rawType;

            return RadioType.POSSIBLE_LEGACY;
        }

        /// <summary>
        /// Registers windowHandle for flash-mode radio arrivals and removals without searching for
        /// one now.
        /// </summary>
        public bool RegisterForDeviceNotificationsSavannaFlashNoSearch(IntPtr windowHandle, ref IntPtr deviceNotificationHandle)
        {
            return RegisterForDeviceNotifications(windowHandle, SAVANNA_FLASH_GUID, ref deviceNotificationHandle);
        }

        #endregion
    }
}
