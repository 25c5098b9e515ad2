using System;
using System.IO;
using System.Collections.Specialized;


namespace PeldeRo
{
	//*************************************************************
	//
	// IntelHexFile
	//
	//*************************************************************
	class IntelHexFile
	{
		// fields
		private IntelHexRecord m_firstRecord;
		private IntelHexRecord m_prevRecord;
		private ListDictionary m_hexRecords = new ListDictionary();

		// constructors
		internal IntelHexFile(string fileName)
		{
			ReadFile(fileName);
		}


		// properties
		internal int TotalHexRecords
		{
			get
			{
				return m_hexRecords.Count;
			}
		}


		internal void Initialize()
		{
			m_prevRecord = null;
		}


		// returns the next hex record in the file from the current enumerator address
		internal IntelHexRecord GetNextRecord()
		{
			IntelHexRecord record;

			if(m_prevRecord == null)
			{
				record = m_firstRecord;
				m_prevRecord = record;
			}
			else
				record = GetRecord(m_prevRecord.NextAddress);

			return record;
		}

		internal IntelHexRecord GetPrevRecord()
		{
			return m_prevRecord;
		}


		// returns the hex record at the specified hex file address
		internal IntelHexRecord GetRecord(int address)
		{
			IntelHexRecord item = null;

			try
			{
				// get the specified record
				item = (IntelHexRecord)m_hexRecords[address];

				if(item != null)
				{
					// store it for the NextRecord function
					m_prevRecord = item;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return item;
		}

		// assumes well formed Intel Hex file
		private void ReadFile(string fileName)
		{
			using(StreamReader sr = new StreamReader(fileName))
			{
				string line;
				int recordNum = 0;
				int baseAddress = 0;
				IntelHexRecord record = null;

				try
				{
					while((line = sr.ReadLine()) != null)
					{
						if(line != "")
						{
							try
							{
								record = new IntelHexRecord(line, baseAddress);
							}
							catch(Exception ex)
							{
								throw ex;
							}

							// update base address for future records
							try
							{
								if(record.RecordType == IntelHexRecord.START_LIN_ADDR_RECORD || record.RecordType == IntelHexRecord.EXT_LIN_ADDR_RECORD)
									baseAddress = record.GetBaseAddress();
								else
									if(record.RecordType == IntelHexRecord.DATA_RECORD)
										record.ReverseDataBlocks();
							}
							catch(Exception ex)
							{
								throw ex;
							}

							// these records are in sequential order as read from the file
							recordNum++;
							record.RecordNum = recordNum;

							if(m_firstRecord == null)
								m_firstRecord = record;

							if(m_prevRecord != null)
							{
								// tell the previous record its next address 
								// this would be easier if the record where linked list but they are in 
								// a hash table because we need O(1) access
								try
								{
									m_prevRecord.NextAddress = record.Address;
								}
								catch(Exception ex)
								{
									throw ex;
								}
							}


							// avoid duplicate addresses in the hex file
							if(m_hexRecords.Contains(record.Address))
								throw new Exception("Duplicate address in hex file");
							else
							{
								// every record has a hex address - put it in the hash table
								try
								{
									m_hexRecords.Add(record.Address, record);
								}
								catch(Exception ex)
								{
									throw ex;
								}
							}
						}

						// save for next time around
						m_prevRecord = record;
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}
			}
		}
	}

}
