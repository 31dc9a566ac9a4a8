/*
 * Segment frame for traceback data. It passes a fixed SSC, search condition and two-byte info
 * length to the base frame, sends read data to an OksTrbReadFrame and takes write data from an
 * OksTrbWriteFrame, both built around this frame. The application info has to be read first, since
 * it sets the application memory length. After that, the event getters read from readFrame and
 * SetEvent fills writeFrame. The general application-memory members are not used here and throw.
 */
using System;

namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment
{
	//==================================================================
	// class OksTrbFrame
	//==================================================================
	public class OksTrbFrame : SegmentBaseFrame
	{
		// private
		const byte						defaultSSC				= 0x06;

		const int 						appInfoLength			= 2;

		OksTrbReadFrame					readFrame;
		OksTrbWriteFrame				writeFrame;

		/// <summary>
		/// Starts with reading the application info. SetJob lets outside code pick another job,
		/// while the setter of Job stays private.
		/// </summary>
		OksTrbJob						job						= OksTrbJob.OksTrbSeg_ReadAppInfo;

		// member
		static readonly byte[]			defaultSEARCH_CONDITION = {0x65, 0x02};
		
		/// <summary>
		/// Both helper frames receive this instance as their owner.
		/// </summary>
		public OksTrbFrame() : base(defaultSSC, defaultSEARCH_CONDITION, appInfoLength)
		{
			readFrame				= new OksTrbReadFrame(this);
			writeFrame				= new OksTrbWriteFrame(this);
		}

		public void SetJob(OksTrbJob trbJob)
		{
			job						= trbJob;
		}
		
		internal OksTrbJob Job
		{
			get{return job;}
			private set{job			= value;}
		}
		
		// alle Daten
		internal override byte[] AppDataToWrite
		{
			get{return writeFrame.GetApplicationData();}
		}

		internal byte[] PointerFieldToWrite
		{
			get{return writeFrame.GetPointerFieldData();}
		}

		internal override void ResetReadFrame()
		{
			readFrame.ResetReadFrame();
		}

		internal override void ResetWriteFrame()
		{
			writeFrame.ResetWriteFrame();
		}

		/// <summary>
		/// Parses the info bytes into readFrame first, then derives the application memory length
		/// from the version, pointer size and event count found there.
		/// </summary>
		internal override void DataFromRead_AppInfo(byte[] dataAr)
		{
			readFrame.SetApplicationInfo(dataAr);
			// solange TrbVersion==1 -> dh. Laenge 2
			// sobald TrbVersion==2 (?) -> ahloche Erweiterungen wird bei Failbehandlung erfolgen !
			if(SegDataFail.CurrentFail == SegDataFail.SegmentData_NoFail)
			{
				// Reached only when parsing the info recorded no failure. Only version 1 is
				// understood; any other version marks the segment as having an unknown structure
				// and leaves ApplicationMemoryLength unchanged.
				if(readFrame.ApplicationMemoryVersion == 1)
				{
					int length	= AppInfoLength;
							// Pointer nibbles round up to whole bytes: 3 nibbles take (3+1)/2 = 2
							// bytes.
							length = length + (readFrame.PointerNibbles+1)/2;
							// Number Bytes == (Pointer+1)*4/8
							length = length + (readFrame.NumberOfEvents*OksTrbSegment.OksTrb.TrbEvent.LengthEvent);
					// Covers the info, the pointer field and the events. With an AppInfoLength of
					// 2, 3 nibbles and 10 events of 8 bytes, this gives 2 + 2 + 80 = 84.
					ApplicationMemoryLength	= length;
				}
				else
				{
					SegDataFail.CurrentFail		= SegDataFail.SegmentData_OksTrb_SegmentUnknownStructure;
				}
			}
		}

		internal override void DataFromRead_AppData(byte[] dataAr)
		{ 
			readFrame.SetApplicationData(dataAr);
		}
		
		// ---- es folgen die Methoden des OksAppData, die hier nicht laufen kommen weil TRB vereinfachtes 
		// ApplicationMemory-Schema aufweist.
		internal override byte[] AppMem_DataToWrite
		{
			// These three members always throw, so code that handles this frame cannot call them.
			get	{throw new Exception("The method or operation is not implemented.");}
			}

			internal override int AppMem_AddressToWrite
			{
			get	{throw new Exception("The method or operation is not implemented.");}
			}

		internal override int AppMem_LengthToWrite
		{
			get	{throw new Exception("The method or operation is not implemented.");}
		}

		// -------------------------------------------------------------------------------------
		
		internal long GetNumberOfBytesOfCreatedEvents()
		{
			return writeFrame.GetNumberOfBytesOfCreatedEvents();
		}

		internal long GetNumberOfCreatedEvents()
		{
			return writeFrame.GetNumberOfUsedEvents();
		}
		
		public int GetAppInfo_SegmentOrganisation()
		{
			return readFrame.ApplicationMemoryVersion;
		}
  
		public int GetAppInfo_PointerLength()
		{
			return readFrame.PointerNibbles;
		}
  
		public void GetEvent(int index, ref DateTime dateTime, ref SerialNumber actuatorSerial, ref int batteryOk, ref int eventType)
		{
			readFrame.GetEvent(index, ref dateTime, ref actuatorSerial, ref batteryOk, ref eventType);
		}
		
		public void GetUsedEventsChron(int chronIndex, ref DateTime dateTime, ref SerialNumber actuatorSerial, ref int batteryOk, ref int eventType)
		{
			readFrame.GetUsedEventsChron(chronIndex, ref dateTime, ref actuatorSerial, ref batteryOk, ref eventType);
		}
		
		
		public int GetNumberOfEvents()
		{
			return readFrame.GetNbOfEvents();
		}
		
		public int GetNumberOfUsedEvents()
		{
			return readFrame.GetNumberOfUsedEvents();
		}
		
		public int IsEventUsed(int index)
		{
			return readFrame.IsEventUsed(index);
		}
		
    // ---------------------------
		public void SetEvent(int index, DateTime dateTime, SerialNumber actuatorSerial, int batteryOk, int eventType)
		{
			writeFrame.SetEvent(index, dateTime, actuatorSerial, batteryOk, eventType);
		}
	}
}
