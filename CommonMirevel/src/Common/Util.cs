using System;
using System.Management;

namespace Common
{
	//***********************************************************************
	//
	// Util class
	//
	//***********************************************************************
	public class Util
	{
		//***********************************************************************
		// joins two bytes, high byte first: MakeUInt(0x12, 0x34) is 0x1234
		public static uint MakeUInt(byte b0, byte b1)
		{
			return ((uint)b0 << 8) | b1;
		}

		//***********************************************************************
		// joins four bytes, high byte first: MakeUInt(0x12, 0x34, 0x56, 0x78) is 0x12345678
		public static uint MakeUInt(byte b0, byte b1, byte b2, byte b3)
		{
			return ((uint)b0 << 24) | ((uint)b1 << 16) | ((uint)b2 << 8) | b3;
		}

		//***********************************************************************
		public static void Swap(ref object object1, ref object object2)
		{
			object temp = object1;
			object1 = object2;
			object2 = temp;
		}

		//***********************************************************************
		// gives the first enabled network adapter whose description contains adapterDescription a
		// static address; never throws: any failure, a missing WMI included, returns false with a
		// non-zero errCode
		public static bool SetNetworkAdapterIP(string ip, string mask, string adapterDescription, ref uint errCode)
		{
			errCode = 1;

			try
			{
				ManagementClass adapterClass = new ManagementClass("Win32_NetworkAdapterConfiguration");

				foreach (ManagementObject adapter in adapterClass.GetInstances())
				{
					if ((bool)adapter["IPEnabled"] && adapter["Description"].ToString().Contains(adapterDescription))
					{
						ManagementBaseObject parameters = adapter.GetMethodParameters("EnableStatic");
						parameters["IPAddress"] = new string[] { ip };
						parameters["SubnetMask"] = new string[] { mask };

						ManagementBaseObject result = adapter.InvokeMethod("EnableStatic", parameters, null);
						errCode = Convert.ToUInt32(result["ReturnValue"]);
						break;
					}
				}
			}
			catch (Exception)
			{
				errCode = 1;
			}

			return errCode == 0;
		}
	}
}
