/*
 * Exposes a native flashing library to managed code. Each extern declaration binds by name to an
 * export of SavannaFlashDLL.dll, which is loaded on the first call that reaches it. Each Proxy
 * method passes its arguments through unchanged and returns the native result. No state is kept on
 * the managed side, and the shown code enforces no call order. Flash progress can either be polled
 * through the two progress getters or delivered through the delegates given to the callback
 * variant.
 */
using System;
using System.Runtime.InteropServices;

namespace SavannaFlashDLLWrapper
{
    public class SavannaFlashDLLProxy
    {
        [DllImport("SavannaFlashDLL.dll")]
        public static extern int Test();

        /// <summary>
        /// With default DllImport marshalling the string goes out as an ANSI C string, and the bool
        /// result is read as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("SavannaFlashDLL.dll")]
        public static extern bool SavannaOpen(String usbPath);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern void SavannaClose();

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int64 SavannaRead([Out]byte[] buffer, UInt32 size, UInt32 timeoutMS);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int64 SavannaWrite(byte[] buffer, UInt32 size);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaInit();

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaFlashFile(String name);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaGetFlashProgressMax();

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaGetFlashProgressValue();

        /// <summary>
        /// One delegate type serves both callbacks; each call to it carries a single int.
        /// </summary>
        public delegate void ProgressDelegate(int value);
        /// <summary>
        /// The delegates are marshalled as native function pointers. If native code keeps calling
        /// them after this returns, the caller must hold references to them, or the garbage
        /// collector may reclaim them.
        /// </summary>
        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaFlashFileWCB(String name, ProgressDelegate getProgressMaxDelegate, ProgressDelegate getProgressValueDelegate);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern bool SavannaDeviceReset();

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaGetRadioType();

        /// <summary>
        /// The classification calls take a radio type value and report through an Int32, not a
        /// bool.
        /// </summary>
        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaIsRadioPortable(Int32 RadioType);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaIsRadioMobile(Int32 RadioType);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaIsRadioControlHead(Int32 RadioType);

        [DllImport("SavannaFlashDLL.dll")]
        public static extern Int32 SavannaIsRadioHandHeldControlHead(Int32 RadioType);

    /* Proxied API commands */
        public static bool ProxySavannaOpen(String usbPath)
        {
            // The wrappers add no checks or conversion, so return codes reach the caller exactly
            // as the native call produced them.
            return SavannaOpen(usbPath);
        }

        public static void ProxySavannaClose()
        {
            SavannaClose();
        }

        public static Int64 ProxySavannaRead([Out]byte[] buffer, UInt32 size, UInt32 timeoutMS)
        {
            return SavannaRead(buffer, size, timeoutMS);
        }

        public static Int64 ProxySavannaWrite(byte[] buffer, UInt32 size)
        {
            return SavannaWrite(buffer, size);
        }

        public static Int32 ProxySavannaInit()
        {
            return SavannaInit();
        }

        public static Int32 ProxySavannaFlashFile(String name)
        {
            return SavannaFlashFile(name);
        }

        public static Int32 ProxySavannaGetFlashProgressMax()
        {
            return SavannaGetFlashProgressMax();
        }

        public static Int32 ProxySavannaGetFlashProgressValue()
        {
            return SavannaGetFlashProgressValue();
        }

        public static Int32 ProxySavannaFlashFileWCB(String name, ProgressDelegate getProgressMaxDelegate, ProgressDelegate getProgressValueDelegate)
        {
            return SavannaFlashFileWCB(name, getProgressMaxDelegate, getProgressValueDelegate);
        }

        public static bool ProxySavannaDeviceReset()
        {
            return SavannaDeviceReset();
        }

        public static Int32 ProxySavannaGetRadioType()
        {
            return SavannaGetRadioType();
        }

        public static Int32 ProxySavannaIsRadioPortable(Int32 RadioType)
        {
            return SavannaIsRadioPortable(RadioType);
        }

        public static Int32 ProxySavannaIsRadioMobile(Int32 RadioType)
        {
            return SavannaIsRadioMobile(RadioType);
        }

        public static Int32 ProxySavannaIsRadioControlHead(Int32 RadioType)
        {
            return SavannaIsRadioControlHead(RadioType);
        }

        public static Int32 ProxySavannaIsRadioHandHeldControlHead(Int32 RadioType)
        {
            return SavannaIsRadioHandHeldControlHead(RadioType);
        }
    }
}
