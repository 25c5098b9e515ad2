using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;

namespace Common.Keys
{
	//***********************************************************************
	//
	// CryptoService class: AES (CBC, PKCS7 padding) to and from files
	//
	//***********************************************************************
	public class CryptoService
	{
		// placeholder initialisation vector, one AES block
		protected byte[] IV = new byte[16];

		public bool EncryptToFile(byte[] data, byte[] encryptionKey, byte[] iv, string fileName)
		{
			try
			{
				using(Aes aes = CreateAes(encryptionKey, iv))
				using(FileStream fileStream = File.Create(fileName))
				using(CryptoStream cryptoStream = new CryptoStream(fileStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					cryptoStream.Write(data, 0, data.Length);
				}

				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		// null when the file can't be read or doesn't decrypt with this key
		public byte[] DecryptFromFile(string fileName, byte[] encryptionKey, byte[] iv)
		{
			try
			{
				using(Aes aes = CreateAes(encryptionKey, iv))
				using(FileStream fileStream = File.OpenRead(fileName))
				using(CryptoStream cryptoStream = new CryptoStream(fileStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
				using(MemoryStream plainStream = new MemoryStream())
				{
					cryptoStream.CopyTo(plainStream);
					return plainStream.ToArray();
				}
			}
			catch(Exception)
			{
				return null;
			}
		}

		private static Aes CreateAes(byte[] encryptionKey, byte[] iv)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = encryptionKey;
			aes.IV = iv;
			return aes;
		}
	}

	//***********************************************************************
	// A system ID with one of its WACN IDs
	//***********************************************************************
	public class IDInfo
	{
		public uint SystemID;
		public uint WACNID;
	}

	//***********************************************************************
	// Orders IDInfo by system ID, then by WACN ID
	//***********************************************************************
	public class IDInfoComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IDInfo info1 = (IDInfo)x;
			IDInfo info2 = (IDInfo)y;

			if(info1.SystemID != info2.SystemID)
				return info1.SystemID.CompareTo(info2.SystemID);

			return info1.WACNID.CompareTo(info2.WACNID);
		}
	}
}
