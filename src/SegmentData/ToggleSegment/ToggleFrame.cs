/*
 * Holds the toggle segment, whose search string is SSC 6 followed by the bytes 101 and 10. It
 * parses the two-byte application info read from a medium and exposes the read values through its
 * read frame. It also turns the values set on its write frame into one block of bytes, with an
 * address and a length, for writing. The job set by SetJob picks which area is written: all
 * application data, locker numbers, maintenance info or auxiliary function. DataFromRead_AppInfo
 * should have run before writing, because every length and address used for writing comes from the
 * parsed appInfo.
 */
using System;
using System.Collections.Generic;

namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment
{
	public class ToggleFrame : SegmentBaseFrame
	{
		private const byte defaultSSC = 6;
		private static readonly byte[] defaultSEARCH_CONDITION = new byte[]{101, 10};

		/// <summary>
		/// Two bytes of app info, version then structure, as passed to SetAppInfo.
		/// </summary>
		private const int appInfoLength = 2;
		private ToggleReadFrame readFrame;
		private ToggleWriteFrame writeFrame;
		private ToggleJob job;
		internal ToggleAppInfo appInfo;

		/// <summary>
		/// dataData doubles as a marker: while it is null, PrepareWriteData has not yet produced
		/// data.
		/// </summary>
		private int dataAddress;
		private int dataLength;
		private byte[] dataData;

		private byte appInfo_NewVersion;
		private byte appInfo_NewStruct;

		public ToggleFrame() : base(defaultSSC, defaultSEARCH_CONDITION, appInfoLength)
		{
			readFrame = new ToggleReadFrame(this);
			writeFrame = new ToggleWriteFrame(this);

			// A new frame starts on the read-app-info job.
			job = ToggleJob.ToggleSeg_ReadAppInfo;
			appInfo = new ToggleAppInfo();
		}

		public void SetJob(ToggleJob tglJob) { job = tglJob;}

		internal ToggleJob Job { get { return job;} private set {job = value;} }

		/// <summary>
		/// Returns an empty array; the bytes to write come through AppMem_DataToWrite instead.
		/// </summary>
		internal override byte[] AppDataToWrite
		{
			get { return new byte[0]; }
		}

		internal override void ResetReadFrame() { readFrame.ResetReadFrame(); }
		internal override void ResetWriteFrame() { writeFrame.ResetWriteFrame(); }

		internal override void DataFromRead_AppInfo(byte[] dataAr)
		{
			// The read frame is cleared first, so values from an earlier medium are dropped even
			// when this app info is rejected.
			readFrame.ResetReadFrame();
			if(dataAr == null)
			{
				SegDataFail.CurrentFail = SegDataFail.SegmentData_Tgl_DataNullOrSimilar;
				return;
			}
			else if(dataAr.Length < AppInfoLength)
			{
				SegDataFail.CurrentFail = SegDataFail.SegmentData_Tgl_ReadDataAndInfoMismatch;
				return;
			}
			else
			{
				appInfo.SetAppInfo(dataAr[0], dataAr[1]);
				// Only version 1 is understood. Example: an app data length of 20 gives an
				// application memory length of 22, and the base class then reports 20 bytes of
				// application data.
				if(appInfo.AppMemVersion == 1)
				{ ApplicationMemoryLength = AppInfoLength + appInfo.AppData_LengthAppData; }
				else
				{ SegDataFail.CurrentFail = SegDataFail.SegmentData_Tgl_SegmentUnknownStructure; }
			}
		}

		internal override void DataFromRead_AppData(byte[] dataAr)
		{
			readFrame.SetApplicationData(dataAr);
		}

		internal override byte[] AppMem_DataToWrite
		{
			// Each of the three getters prepares the write data on first use; once dataData is
			// set, later calls reuse it.
			get{ if(dataData == null) PrepareWriteData(); return dataData;}
		}
		internal override int AppMem_AddressToWrite
		{
			// The area address is relative to the application data, so the app data start is
			// added. Example: with the default three-byte search string, offset 0 and two bytes of
			// app info, app data starts at 5, so an area at 4 is written at 9.
			get {if(dataData == null) PrepareWriteData(); return dataAddress + AppDataStartAddress;}
		}
		internal override int AppMem_LengthToWrite
		{
			get{ if(dataData == null) PrepareWriteData(); return dataLength;}
		}
		private void PrepareWriteData()
		{
			// Runs before the area is chosen, so that reset jobs start from an empty write frame
			// and the aux jobs keep the field they do not change.
			RescueReadDataBeforeWrite();

			// Jobs compare by order value, so a job copy from ToggleJob.GetJobToOrderValue matches
			// here too. Jobs outside these groups, such as reading or writing new app info, leave
			// dataData null and the length 0, so preparation runs again on every access.
			if(Job == ToggleJob.ToggleSeg_ResetAppData || Job == ToggleJob.ToggleSeg_WriteAppData)
			{
				dataLength = appInfo.AppData_LengthAppData;
				dataAddress = appInfo.AppData_AddressAppData;
				dataData = new byte[dataLength];
				writeFrame.GetAppData().CopyTo(dataData, 0);
			}
			else if(Job == ToggleJob.ToggleSeg_ResetLockerNumb || Job == ToggleJob.ToggleSeg_WriteLockerNumb)
			{
				dataLength = appInfo.AppData_LengthNumbers;
				dataAddress = appInfo.AppData_AddressNumber;
				dataData = new byte[dataLength];
				writeFrame.GetLockerNumbersData().CopyTo(dataData, 0);
			}
			else if(Job == ToggleJob.ToggleSeg_ResetMaintenanceInfo || Job == ToggleJob.ToggleSeg_WriteMaintenanceInfo)
			{
				dataLength = appInfo.AppData_LengthMaintInfo;
				dataAddress = appInfo.AppData_AddressMaintInfo;
				dataData = new byte[dataLength];
				writeFrame.GetMaintenanceInfoData().CopyTo(dataData, 0);
			}
			else if(   Job == ToggleJob.ToggleSeg_ResetAuxiliaryFct || Job == ToggleJob.ToggleSeg_WriteAuxiliaryFct
					|| Job == ToggleJob.ToggleSeg_SetOverwriteCount || Job == ToggleJob.ToggleSeg_SetPotentialMaint )
			{
				dataLength = appInfo.AppData_LengthAuxFct;
				dataAddress = appInfo.AppData_AddressAuxFct;
				dataData = new byte[dataLength];
				writeFrame.GetAuxiliaryFunctionData().CopyTo(dataData, 0);
			}
		}

		/// <summary>
		/// Built from the values given to SetAppData_NewAppInfo; both bytes are 0 until that is
		/// called.
		/// </summary>
		internal byte[] ApplicationInfoNew
		{
			get
			{
				byte[] dataAr = new byte[2];
				dataAr[0] = appInfo_NewVersion;
				dataAr[1] = appInfo_NewStruct;
				return dataAr;
			}
		}

		// ReadPart
		public int GetAppInfo_SegmentOrganisation() { return appInfo.AppMemVersion; }
		public int GetAppInfo_ApplicationMemoryStructure() { return appInfo.AppMemStruct; }
		public bool GetAppInfo_HasMaintenanceInfo() { return appInfo.HasMaintInfo; }
		public bool GetAppInfo_HasAuxiliaryFunction() { return appInfo.HasAuxFct; }
		public int GetAppInfo_NumberOfLockerNumers() { return appInfo.NumberOfLockNumbers; }
		public UInt32[] GetAppData_LockerNumbers() { return readFrame.LockerNumbersInt32; }
		public string[] GetAppDataLockerNumbers() { return readFrame.LockerNumbersString; }
		public void GetAppDataMaintenanceInfo(ref string lockerNumber, ref bool batLow, ref bool clockLost)
		{
			readFrame.MaintenanceInformation(ref lockerNumber, ref batLow, ref clockLost);
		}
		public void GetAppData_MaintenanceInfo(ref UInt32 lockerNumber, ref byte info)
		{
			readFrame.MaintenanceInformation(ref lockerNumber, ref info);
		}
		internal byte GetAppData_MaintenaceInfoByte() { return readFrame.MaintenaceInformationByte(); }

		public void GetAppData_AuxiliaryFct(ref int counter, ref bool potMaint)
		{
			readFrame.AuxFunction(ref counter, ref potMaint);
		}
		internal byte GetAppData_AuxiliaryFctByte() { return readFrame.AuxiliaryFunctionByte(); }

		// WritePart
		public void SetAppData_LockerNumbers(UInt32[] lockerNumbAr) { writeFrame.SetLockerNumberAr = lockerNumbAr; }
		public void SetAppDataLockerNumbers(string[] lockerNumbAr)
		{
			// Each string goes through UInt32.Parse, which throws on text that is not a number.
			// Null is passed on, and the write frame then keeps its previous locker numbers.
			writeFrame.SetLockerNumberAr = (lockerNumbAr == null) ? null : Array.ConvertAll(lockerNumbAr, UInt32.Parse);
		}
		public void SetAppData_MaintenanceInfo(UInt32 lockerNumber, byte info)
		{
			writeFrame.SetMaintenanceInfo(lockerNumber, info);
		}
		public void SetAppDataMaintenanceInfo(string lockerNumber, bool batteryLow, bool clockLost)
		{
			writeFrame.SetMaintenanceInfo(lockerNumber, batteryLow, clockLost);
		}
		public void SetAppData_AuxiliaryFunction(byte byteValue)
		{
			writeFrame.SetAuxiliaryFunction(byteValue);
		}
		public void SetAppData_AuxiliaryFunction_Counter(short counterValue)
		{
			writeFrame.SetAuxiliaryFunction_Counter(counterValue);
		}
		public void SetAppData_AuxiliaryFunction_PotMaint(bool hasPotMaint)
		{
			writeFrame.SetAuxiliaryFunction_PotMaint(hasPotMaint);
		}

		public void SetAppData_NewAppInfo(byte appVersion, byte appStruct)
		{
			appInfo_NewVersion = appVersion;
			appInfo_NewStruct = appStruct;
		}

		/// <summary>
		/// For the counter job, the potential-maintenance flag is copied from the read data; for
		/// the potential-maintenance job, the counter is copied. Either way the written aux byte
		/// keeps the field that is not being changed. Reset jobs clear the write frame, so their
		/// area is written from freshly made parts.
		/// </summary>
		private void RescueReadDataBeforeWrite()
		{
			if(job == ToggleJob.ToggleSeg_SetOverwriteCount)   { SetCounterValue(); }
			if(job == ToggleJob.ToggleSeg_SetPotentialMaint)   { SetPotentialMaint(); }
			if(job == ToggleJob.ToggleSeg_ResetAppData || job == ToggleJob.ToggleSeg_ResetLockerNumb
				|| job == ToggleJob.ToggleSeg_ResetMaintenanceInfo || job == ToggleJob.ToggleSeg_ResetAuxiliaryFct)
			{ writeFrame.ResetWriteFrame(); }
			
		}
		private void SetCounterValue()
		{writeFrame.SetAuxiliaryFunction_PotMaint(readFrame.AuxiliaryFunction_PotentialMaint()); }
		private void SetPotentialMaint()
		{writeFrame.SetAuxiliaryFunction_Counter(readFrame.AuxiliaryFunction_CounterValue()); }

	}
}
