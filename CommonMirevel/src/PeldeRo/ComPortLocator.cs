using System;
using System.Linq;
using Microsoft.Win32;
using System.IO.Ports;
using System.Windows.Forms;

namespace PeldeRo
{
	//*************************************************************
	//
	// ComPortLocator class
	//
	//*************************************************************
	class ComPortLocator
	{
		// fields
		private const string REG_PATH = "System\\CurrentControlSet\\Enum\\USB";
		private const string FRIENDLY_NAME = "FriendlyName";
		private static string m_comPortName;
		private static string[] m_allComPorts;


		// property
		internal static string ComPort
		{
			get
			{
				return m_comPortName;
			}
		}


		// methods
		//*************************************************************
		internal static bool FindRadio(string model)
		{
			bool retVal = false;

			// get all the ports now in case the app is running
			m_allComPorts = SerialPort.GetPortNames();

			// scan all installed USB devices to see if our radio is present
			RegistryKey lmkey = Registry.LocalMachine.OpenSubKey(REG_PATH);
			if(lmkey != null)
			{
				string[] keyNames = lmkey.GetSubKeyNames();
				if(keyNames != null)
				{
					// two levels of search
					foreach(string keyName in keyNames)
					{
						RegistryKey usbKey = lmkey.OpenSubKey(keyName);
						if(usbKey != null)
						{
							// need to rescan sub keys
							retVal = CheckSubKeys(usbKey, model);
							usbKey.Close();
							if(retVal)
								break;
						}
					}
				}
				lmkey.Close();
			}
				
			return retVal;
		}

		//*************************************************************
		private static bool CheckSubKeys(RegistryKey key, string model)
		{
			bool retVal = false;

			string[] subKeyNames = key.GetSubKeyNames();
			if(subKeyNames != null)
			{
				foreach(string name in subKeyNames)
				{
					RegistryKey key1 = key.OpenSubKey(name);

					// watch out for Invalid Argument exceptions - if so get a new name - then let the exception be seen
					string keyValue = key1.GetValue(FRIENDLY_NAME, null) as string;
					key1.Close();
					if(keyValue != null)
					{
						if(IsOurRadio(keyValue, model))
						{
							retVal = true;
							break;
						}
					}
				}
			}

			return retVal;
		}

		//*************************************************************
		private static bool IsOurRadio(string friendlyName, string model)
		{
			bool retVal = false;

			if(friendlyName.StartsWith(model))
			{
				string comPortName = GetComPortName(friendlyName);
				foreach(string cp in m_allComPorts)
					if(comPortName == cp)
					{
						m_comPortName = comPortName;
						retVal = true;
						break;
					}
			}

			return retVal;
		}

		//*************************************************************
		private static string GetComPortName(string friendlyName)
		{
			// gets the port number from the friendly name
			int index = friendlyName.IndexOf("(");
			if(index == -1)
				throw new Exception("Error reading COM port name: " + friendlyName);

			string retVal = friendlyName.Substring(index+1, friendlyName.Length-index-2);

			return retVal;
		}
	}
}
