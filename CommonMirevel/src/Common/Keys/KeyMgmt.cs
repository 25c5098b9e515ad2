using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;


namespace Common.Keys
{
	//***********************************************************************
	//
	// KeyMgmt class
	//
	//***********************************************************************
	public class KeyMgmt : CryptoService
	{
		// fields
		private const string KEY_FILE_PATTERN = "*.key";
		private uint m_minSystemID;
		private uint m_maxSystemID;
		private System.Collections.ArrayList m_systemIDInfoList;
		// placeholder key material
		private byte[] SYSTEM_KEY_KEY = new byte[] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};


		// constructors
		public KeyMgmt(uint minSystemID, uint maxSystemID)
		{
			m_minSystemID = minSystemID;
			m_maxSystemID = maxSystemID;

			// clear the SystemID Info array list
			m_systemIDInfoList = new System.Collections.ArrayList();
		}


		// public methods
		public List<uint> GetSystemIDList()
		{
			int i;
			List<uint> retVal = new List<uint>();

			for(i=0; i<m_systemIDInfoList.Count; i++)
				retVal.Add(((IDInfo)m_systemIDInfoList[i]).SystemID);

			return retVal;
		}

		public void LoadKeys(string keyFolderName)
		{
			string[] fileNames;
			uint systemID, wacnID;
			IDInfo idInfo;

			if(keyFolderName.Trim() != "")
			{
				// clear the SystemID Info array list
				m_systemIDInfoList.Clear();

				fileNames = Directory.GetFiles(keyFolderName, KEY_FILE_PATTERN);
				foreach(string fileName in fileNames)
				{
					// read the file and decode the system ID and WACN ID 
					// there could be more than one WACN pre system ID
					if(EasyReadSystemKeyFile(out systemID, out wacnID, fileName))
						if((systemID >= m_minSystemID) && (systemID <= m_maxSystemID))
						{
							idInfo = new IDInfo();
							idInfo.SystemID = systemID;
							idInfo.WACNID = wacnID;
							m_systemIDInfoList.Add(idInfo);
						}
				}

				// sort by system ID and WACN ID
				m_systemIDInfoList.Sort(new IDInfoComparer());
			}
		}

		public bool IsKeyPresent(uint systemID)
		{
			bool keyFound;
			int i;

			keyFound = false;

			for(i=0; !keyFound && (i<m_systemIDInfoList.Count); i++)
				keyFound = ((IDInfo)m_systemIDInfoList[i]).SystemID == systemID;

			return keyFound;
		}

		// the first WACN ID loaded for the system ID, 0 if there is none
		public uint GetWACNID(uint systemID)
		{
			int i;

			for(i=0; i<m_systemIDInfoList.Count; i++)
				if(((IDInfo)m_systemIDInfoList[i]).SystemID == systemID)
					return ((IDInfo)m_systemIDInfoList[i]).WACNID;

			return 0;
		}

		public uint GetWACNID(uint systemID, int idIndex)
		{
			int i;
			uint wacnID;

			wacnID = 0;

			for(i=0; i<m_systemIDInfoList.Count; i++)
			{
				IDInfo idInfo = (IDInfo)m_systemIDInfoList[i];

				if((idInfo.SystemID == systemID) && (i == idIndex))
					wacnID = idInfo.WACNID;
			}

			return wacnID;
		}

		public bool CreateSystemKeyFile(uint systemID, uint wacnID, string fileName, byte[] encryptionKey, byte[] iv)
		{
			byte[] data = new byte[8];
			int i;

			// load data
			i = 0;
			data[i++] = (byte)((systemID & 0xFF000000) >> 24);
			data[i++] = (byte)((systemID & 0x00FF0000) >> 16);
			data[i++] = (byte)((systemID & 0x0000FF00) >> 8);
			data[i++] = (byte)((systemID & 0x000000FF));

			data[i++] = (byte)((wacnID & 0xFF000000) >> 24);
			data[i++] = (byte)((wacnID & 0x00FF0000) >> 16);
			data[i++] = (byte)((wacnID & 0x0000FF00) >> 8);
			data[i++] = (byte)((wacnID & 0x000000FF));

			// encrypt it and write it to the file
			return EncryptToFile(data, encryptionKey, iv, fileName);
		}

		// for easy creation of System ID key file
		public bool EasyCreateSystemKeyFile(uint systemID, uint wacnID, string fileName)
		{
			return CreateSystemKeyFile(systemID, wacnID, fileName, SYSTEM_KEY_KEY, IV);
		}

		public bool ReadSystemKeyFile(out uint systemID, out uint wacnID, string fileName, byte[] encryptionKey, byte[] iv)
		{
			// decrypt each file and extract the system ID and any associated WACN IDs
			byte[] data;

			data = DecryptFromFile(fileName, encryptionKey, iv);

			if(data != null)
			{
				systemID = Util.MakeUInt(data[0], data[1], data[2], data[3]);
				wacnID = Util.MakeUInt(data[4], data[5], data[6], data[7]);
			}
			else
			{
				systemID = 0;
				wacnID = 0;
			}

			return data != null;
		}

		// for easy reading of system ID key files
		public bool EasyReadSystemKeyFile(out uint systemID, out uint wacnID, string fileName)
		{
			return ReadSystemKeyFile(out systemID, out wacnID, fileName, SYSTEM_KEY_KEY, IV);
		}
	}	
}
