/*
 * Collects the values to write to a toggle segment (locker numbers, maintenance info and auxiliary
 * function) and lays them out as bytes, using the layout in the owning frame's app info. Each
 * getter returns an empty array unless the app memory version is 1. Setters replace a whole part,
 * except the counter and potential-maintenance setters, which change one field of the current
 * auxiliary function.
 */
using System;
using System.Collections.Generic;

using Symelor.Kem.KemSegment.SegmentData.ToggleSegment.Toggle;

namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment
{
	internal class ToggleWriteFrame
	{
		private ToggleFrame tglFrame;
		private LockerNumber[] lockerNumberAr;
		private MaintenanceInfo maintenanceInfo;
		private AuxiliaryFunction auxiliaryFunction;

		internal ToggleWriteFrame(ToggleFrame toggleFrame)
		{
			tglFrame = toggleFrame;
			lockerNumberAr = new LockerNumber[0];
			maintenanceInfo = new MaintenanceInfo();
			auxiliaryFunction = new AuxiliaryFunction();
		}


		/// <summary>
		/// Returns to the state just after construction: no locker numbers and fresh maintenance
		/// and auxiliary parts.
		/// </summary>
		internal void ResetWriteFrame()
		{
			lockerNumberAr = new LockerNumber[0];
			maintenanceInfo = new MaintenanceInfo();
			auxiliaryFunction = new AuxiliaryFunction();
		}

		// GetData
		internal byte[] GetAppData()
		{
			// Joins the three areas in order: locker numbers at 0, maintenance info right after
			// them, then the auxiliary function. Example: 8 bytes of numbers and 4 of maintenance
			// info put the auxiliary bytes at 12.
			if(tglFrame.appInfo.AppMemVersion == 1)
			{
				byte[] dataAr = new byte[tglFrame.appInfo.AppData_LengthAppData];
				GetLockerNumbersData().CopyTo(dataAr, 0);
				GetMaintenanceInfoData().CopyTo(dataAr, tglFrame.appInfo.AppData_LengthNumbers);
				GetAuxiliaryFunctionData().CopyTo(dataAr, tglFrame.appInfo.AppData_LengthNumbers + tglFrame.appInfo.AppData_LengthMaintInfo);
				return dataAr;
			}
			else
			{ return (new byte[0]); }
		}
		internal byte[] GetLockerNumbersData()
		{
			if(tglFrame.appInfo.AppMemVersion == 1)
			{
				// The output always has the slot count from app info. Given numbers fill the first
				// slots, missing ones get a default LockerNumber, and numbers beyond the count are
				// dropped. Example: 2 given with 4 slots yields 2 given and 2 defaults, each
				// LengthNumber bytes.
				int maxLockerNumber = tglFrame.appInfo.NumberOfLockNumbers;
				LockerNumber[] lockerNumb = new LockerNumber[maxLockerNumber];
				for(int i=0; i<maxLockerNumber; ++i)
				{
					if(i < lockerNumberAr.Length)
					    { lockerNumb[i] = new LockerNumber(lockerNumberAr[i]); }
					else
					    { lockerNumb[i] = new LockerNumber(); }
				}
				byte[] dataLocknumb = new byte[tglFrame.appInfo.AppData_LengthNumbers];
				int dataLocknumbCounter = 0;
				for(int i=0; i<maxLockerNumber; ++i)
				{
					lockerNumb[i].GetByteAr().CopyTo(dataLocknumb, dataLocknumbCounter);
					dataLocknumbCounter += LockerNumber.LengthNumber;
				}
				return dataLocknumb;
			}
			else
			{ return (new byte[0]); }
		}
		internal byte[] GetMaintenanceInfoData()
		{
			if(tglFrame.appInfo.AppMemVersion == 1)
			{
				byte[] dataMainteInfo;
				// Gives an empty array when the segment has no maintenance info, so GetAppData
				// writes nothing for it.
				if(tglFrame.appInfo.HasMaintInfo)
				{
					dataMainteInfo = new byte[MaintenanceInfo.LengthMaintenanceInfo];
					maintenanceInfo.GetByteAr().CopyTo(dataMainteInfo, 0);
				}
				else
				{ dataMainteInfo = new byte[0]; }

				return dataMainteInfo;
			}
			else
			{ return (new byte[0]); }
		}
		internal byte[] GetAuxiliaryFunctionData()
		{
			if(tglFrame.appInfo.AppMemVersion == 1)
			{
				byte[] dataAux;
				if(tglFrame.appInfo.HasAuxFct)
				{
					dataAux = new byte[AuxiliaryFunction.LengthAuxiliaryFunction];
					auxiliaryFunction.GetByteAr().CopyTo(dataAux, 0);
				}
				else
				{ dataAux = new byte[0]; }
				
				return dataAux;
			}
			else
			{ return (new byte[0]); }
		}

		// SetData
		internal UInt32[] SetLockerNumberAr
		{
			set
			{
				// Null leaves the previous numbers in place.
				if(value == null) {return;}
				int  lng = value.Length;
				lockerNumberAr = new LockerNumber[lng];
				for(int i=0; i<lng; i++)
				{lockerNumberAr[i] = new LockerNumber(value[i]);}
			}
		}
			
		internal void SetMaintenanceInfo(LockerNumber numb, byte info)
		{
			maintenanceInfo = new MaintenanceInfo(numb, info);
		}
		internal void SetMaintenanceInfo(string numb, bool batLow, bool clkLost)
		{
			maintenanceInfo = new MaintenanceInfo();
			maintenanceInfo.NumberStr = numb;
			maintenanceInfo.BatteryLow = batLow;
			maintenanceInfo.ClockLost = clkLost;
		}
		internal void SetMaintenanceInfo(UInt32 numb, byte info)
		{
			LockerNumber locNumb = new LockerNumber(numb);
			maintenanceInfo = new MaintenanceInfo(locNumb, info);
		}

		internal void SetAuxiliaryFunction(byte byteValue)
		{ auxiliaryFunction = new AuxiliaryFunction(byteValue); }
		/// <summary>
		/// Changes only the counter of the current auxiliary part, so a potential-maintenance flag
		/// set earlier stays.
		/// </summary>
		internal void SetAuxiliaryFunction_Counter(short counterValue)
		{ auxiliaryFunction.CounterValue = counterValue; }
		internal void SetAuxiliaryFunction_PotMaint(bool hasPotMaint)
		{ auxiliaryFunction.PotentialMaint = hasPotMaint; }
	}
}
