using System;
using System.Runtime.InteropServices;

namespace Common
{
	//***********************************************************************
	//
	// Win32 class: constants and API declarations used by the USB device layer
	//
	//***********************************************************************
	public class Win32
	{
		// constants
		public const int DBT_DEVICEARRIVAL = 0x8000;
		/// <summary>
		/// With DBT_DEVICEARRIVAL, these are the wParam values WM_DEVICECHANGE carries when a
		/// device is added or removed.
		/// </summary>
		public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
		public const int DBT_DEVTYP_DEVICEINTERFACE = 0x0005;
		public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x0000;

		public const int DIGCF_PRESENT = 0x0002;
		public const int DIGCF_DEVICEINTERFACE = 0x0010;

		// byte offset of dbcc_name in DEV_BROADCAST_DEVICEINTERFACE
		public const int DEV_BROADCAST_DEVICEINTERFACE_NAME_OFFSET = 28;

		// byte offset of DevicePath in SP_DEVICE_INTERFACE_DETAIL_DATA
		public const int SP_DEVICE_INTERFACE_DETAIL_DATA_PATH_OFFSET = 4;


		// structures
		[StructLayout(LayoutKind.Sequential)]
		public struct DEV_BROADCAST_HDR
		{
			public int dbch_size;
			public int dbch_devicetype;
			public int dbch_reserved;
		}

		// the filter passed to RegisterDeviceNotification; the name is not used
		[StructLayout(LayoutKind.Sequential)]
		public struct DEV_BROADCAST_DEVICEINTERFACE
		{
			/// <summary>
			/// dbcc_size must hold the structure size before registration. The name starts after
			/// three ints and a GUID: 4 + 4 + 4 + 16 = 28, matching
			/// DEV_BROADCAST_DEVICEINTERFACE_NAME_OFFSET.
			/// </summary>
			public int dbcc_size;
			public int dbcc_devicetype;
			public int dbcc_reserved;
			public Guid dbcc_classguid;
			public short dbcc_name;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SP_DEVICE_INTERFACE_DATA
		{
			/// <summary>
			/// cbSize must be set to Marshal.SizeOf of this struct before enumerating; the IntPtr
			/// makes it 28 bytes in a 32-bit process and 32 in a 64-bit one.
			/// </summary>
			public int cbSize;
			public Guid InterfaceClassGuid;
			public int Flags;
			public IntPtr Reserved;
		}


		//***********************************************************************
		// user32
		[DllImport("user32.dll", EntryPoint = "RegisterDeviceNotificationW", SetLastError = true)]
		public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);

		/// <summary>
		/// Each handle from RegisterDeviceNotification needs this call once the window stops
		/// listening.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool UnregisterDeviceNotification(IntPtr handle);


		//***********************************************************************
		// setupapi
		[DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevsW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, string enumerator, IntPtr hwndParent, int flags);

		/// <summary>
		/// Returns false with ERROR_NO_MORE_ITEMS once memberIndex passes the last interface, which
		/// ends the enumeration.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError = true)]
		public static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid interfaceClassGuid, int memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

		/// <summary>
		/// Usually called first with a null buffer and size 0 to get requiredSize, then with a
		/// buffer of that size; the path starts 4 bytes in, after the cbSize field.
		/// </summary>
		[DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailW", SetLastError = true)]
		public static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, IntPtr deviceInterfaceDetailData, int deviceInterfaceDetailDataSize, out int requiredSize, IntPtr deviceInfoData);

		/// <summary>
		/// Frees the set returned by SetupDiGetClassDevs.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError = true)]
		public static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
	}
}
