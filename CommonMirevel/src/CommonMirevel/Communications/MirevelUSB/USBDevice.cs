using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Common;
using SavannaFlashDLLWrapper;

namespace CommonMirevel.Communications.MirevelUSB
{
    /// <summary>
    /// A radio attached through the Mirevel USB driver. Devices are told apart by the VID/PID in
    /// their device id or device path; block I/O goes through the driver's SavannaFlashDLLProxy.
    /// </summary>
    public class USBDevice
    {
        #region Data Fields

        /// <summary>
        /// RadioComms keeps one notification slot for each value below MAX_DEVICE_TYPE.
        /// </summary>
        public enum DeviceType
        {
            UNKNOWN = 0,
            JAYHAWK,
            QUAVITEC,
            SAVANNA,
            SAVANNA_FLASH,
            MAX_DEVICE_TYPE
        }

        /// <summary>Device interface classes of the radios.</summary>
        public static readonly Guid JAYHAWK_GUID = new Guid("6f3c2a10-4b1e-4c8d-9a57-3e0d1b2c4a01");
        public static readonly Guid QUAVITEC_GUID = new Guid("6f3c2a10-4b1e-4c8d-9a57-3e0d1b2c4a02");
        public static readonly Guid SAVANNA_FLASH_GUID = new Guid("6f3c2a10-4b1e-4c8d-9a57-3e0d1b2c4a04");

        /// <summary>Vendor and product ids as they appear, upper case, in a device id or path.</summary>
        public const string JAYHAWK_VID_PID = "VID_2B5E&PID_0101";
        public const string QUAVITEC_VID_PID = "VID_2B5E&PID_0102";
        public const string SAVANNA_VID_PID = "VID_2B5E&PID_0103";
        public const string SAVANNA_FLASH_VID_PID = "VID_2B5E&PID_0104";

        /// <summary>How long ReadBlock waits for data.</summary>
        protected const uint READ_TIMEOUT_IN_MS = 1000;

        /// <summary>The device path found by the last successful search.</summary>
        protected string m_devicePath;

        #endregion

        #region Constructor

        public USBDevice()
        {
            m_devicePath = "";
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Gives the radio type named by the VID/PID in a device id ("USB\VID_2B5E&amp;PID_0101\...") or
        /// a device path ("\\?\usb#vid_2b5e&amp;pid_0101#..."); UNKNOWN for anything else.
        /// </summary>
        public static DeviceType DeviceNameToDeviceType(string deviceName)
        {
            string name = (deviceName == null) ? "" : deviceName.ToUpperInvariant();

            if (name.Contains(JAYHAWK_VID_PID))
                return DeviceType.JAYHAWK;
            if (name.Contains(QUAVITEC_VID_PID))
                return DeviceType.QUAVITEC;
            if (name.Contains(SAVANNA_VID_PID))
                return DeviceType.SAVANNA;
            if (name.Contains(SAVANNA_FLASH_VID_PID))
                return DeviceType.SAVANNA_FLASH;

            return DeviceType.UNKNOWN;
        }

        /// <summary>
        /// Asks Windows to send WM_DEVICECHANGE to windowHandle when a device of the interface
        /// class deviceGuid arrives or leaves. The handle to stop it is returned in
        /// deviceNotificationHandle.
        /// </summary>
        public static bool RegisterForDeviceNotifications(IntPtr windowHandle, Guid deviceGuid, ref IntPtr deviceNotificationHandle)
        {
            Win32.DEV_BROADCAST_DEVICEINTERFACE filter = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(filter);
            filter.dbcc_devicetype = Win32.DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = deviceGuid;

            IntPtr filterBuffer = Marshal.AllocHGlobal(filter.dbcc_size);
            try
            {
                Marshal.StructureToPtr(filter, filterBuffer, false);
                deviceNotificationHandle = Win32.RegisterDeviceNotification(windowHandle, filterBuffer, Win32.DEVICE_NOTIFY_WINDOW_HANDLE);
            }
            finally
            {
                Marshal.FreeHGlobal(filterBuffer);
            }

            return deviceNotificationHandle != IntPtr.Zero;
        }

        public static void StopDeviceNotification(IntPtr deviceNotificationHandle)
        {
            Win32.UnregisterDeviceNotification(deviceNotificationHandle);
        }

        /// <summary>
        /// True when a WM_DEVICECHANGE message carries a device interface broadcast.
        /// </summary>
        public static bool IsDeviceInterface(Message message)
        {
            if (message.LParam == IntPtr.Zero)
                return false;

            Win32.DEV_BROADCAST_HDR header = (Win32.DEV_BROADCAST_HDR)Marshal.PtrToStructure(message.LParam, typeof(Win32.DEV_BROADCAST_HDR));

            return header.dbch_devicetype == Win32.DBT_DEVTYP_DEVICEINTERFACE;
        }

        /// <summary>
        /// The radio type named by the device interface broadcast of a WM_DEVICECHANGE message.
        /// </summary>
        public static DeviceType GetDeviceType(Message message)
        {
            IntPtr namePointer = new IntPtr(message.LParam.ToInt64() + Win32.DEV_BROADCAST_DEVICEINTERFACE_NAME_OFFSET);

            return DeviceNameToDeviceType(Marshal.PtrToStringUni(namePointer));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks for an attached Jayhawk and keeps its device path for Open.
        /// </summary>
        public bool FindDeviceJayhawk()
        {
            return FindDevice(JAYHAWK_GUID);
        }

        /// <summary>
        /// Takes the path of the first present device of the interface class deviceGuid.
        /// </summary>
        protected bool FindDevice(Guid deviceGuid)
        {
            bool isFound = false;
            IntPtr deviceInfoSet = Win32.SetupDiGetClassDevs(ref deviceGuid, null, IntPtr.Zero, Win32.DIGCF_PRESENT | Win32.DIGCF_DEVICEINTERFACE);

            // INVALID_HANDLE_VALUE is -1.
            if (deviceInfoSet == IntPtr.Zero || deviceInfoSet == new IntPtr(-1))
                return false;

            try
            {
                Win32.SP_DEVICE_INTERFACE_DATA interfaceData = new Win32.SP_DEVICE_INTERFACE_DATA();
                interfaceData.cbSize = Marshal.SizeOf(interfaceData);

                if (Win32.SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref deviceGuid, 0, ref interfaceData))
                {
                    int requiredSize;

                    // The first call only reports the size of the detail data.
                    Win32.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, IntPtr.Zero, 0, out requiredSize, IntPtr.Zero);

                    IntPtr detailBuffer = Marshal.AllocHGlobal(requiredSize);
                    try
                    {
                        // cbSize is that of the fixed part: a DWORD and one WCHAR, padded to 8 on 64-bit.
                        Marshal.WriteInt32(detailBuffer, (IntPtr.Size == 8) ? 8 : 6);

                        if (Win32.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, detailBuffer, requiredSize, out requiredSize, IntPtr.Zero))
                        {
                            m_devicePath = Marshal.PtrToStringUni(new IntPtr(detailBuffer.ToInt64() + Win32.SP_DEVICE_INTERFACE_DETAIL_DATA_PATH_OFFSET));
                            isFound = m_devicePath.Length > 0;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detailBuffer);
                    }
                }
            }
            finally
            {
                Win32.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }

            return isFound;
        }

        public bool Open()
        {
            return SavannaFlashDLLProxy.ProxySavannaOpen(m_devicePath);
        }

        public void Close()
        {
            SavannaFlashDLLProxy.ProxySavannaClose();
        }

        /// <summary>
        /// Reads up to length bytes into buffer; returns the count read, 0 or less on timeout or error.
        /// </summary>
        public int ReadBlock(ref byte[] buffer, int length)
        {
            return (int)SavannaFlashDLLProxy.ProxySavannaRead(buffer, (uint)Math.Min(length, buffer.Length), READ_TIMEOUT_IN_MS);
        }

        /// <summary>
        /// Writes the first length bytes of buffer; returns the count written.
        /// </summary>
        public int WriteBlock(byte[] buffer, int length)
        {
            return (int)SavannaFlashDLLProxy.ProxySavannaWrite(buffer, (uint)Math.Min(length, buffer.Length));
        }

        #endregion
    }
}
