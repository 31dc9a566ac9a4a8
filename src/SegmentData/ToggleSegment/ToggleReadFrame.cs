namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment
{
    internal class ToggleReadFrame
    {
        /// <summary>
        /// Holds the toggle frame whose application info defines how many locker numbers and which
        /// optional fields the data array contains.
        /// </summary>
        private ToggleFrame tglFrame;
        private Toggle.LockerNumber[] lockerNumberAr;
        private Toggle.MaintenanceInfo maintenanceInfo;
        private Toggle.AuxiliaryFunction auxiliaryFunction;

        internal ToggleReadFrame(ToggleFrame toggleFrame)
        {
            tglFrame = toggleFrame;
        }
        /// <summary>
        /// Resets the read frame.
        /// </summary>
        internal void ResetReadFrame()
        {
            lockerNumberAr = null;
            maintenanceInfo = null;
            auxiliaryFunction = null;
        }
        /// <summary>
        /// Takes the application data of the current medium and splits it into the locker numbers, the maintenance info and the auxiliary function, according to the application info.
        /// </summary>
        /// <param name="dataAr">the application data. The length of the array must match the data length given by the application info.</param>
        internal void SetApplicationData(byte[] dataAr)
        {
            // On a null or wrongly sized array the fail code is set and the previously decoded
            // fields are left unchanged.
            if (dataAr == null)
            {
                SegDataFail.CurrentFail = SegDataFail.SegmentData_Tgl_DataNullOrSimilar;
                return;
            }
            //data around
            if (dataAr.Length != tglFrame.appInfo.AppData_LengthAppData)
            {
                SegDataFail.CurrentFail = SegDataFail.SegmentData_Tgl_ReadDataAndInfoMismatch;
                return;
            }

            //startAddress to address data
            int startAddr = 0;
            /* we read the lock numbers --> form a Toggle */
            //number of lock numbers
            int n = tglFrame.appInfo.NumberOfLockNumbers;
            //create an array
            lockerNumberAr = new Toggle.LockerNumber[n];
            //length of one number
            int lnl = Toggle.LockerNumber.LengthNumber;
            for (int i = 0; i < n; i++)
            {
                lockerNumberAr[i] = new Toggle.LockerNumber(dataAr[i * lnl + startAddr],
                                                            dataAr[i * lnl + startAddr + 1],
                                                            dataAr[i * lnl + startAddr + 2],
                                                            dataAr[i * lnl + startAddr + 3]);
            }

            // The optional fields follow the numbers in a fixed order, maintenance info first and
            // then the auxiliary function, so the offset must advance past each present field.
            startAddr += (n * lnl); //starting address of the next data field

            /* we read the maintenance infos */
            if (tglFrame.appInfo.HasMaintInfo)
            {
                // The maintenance info starts with a four byte locker number followed by one info
                // byte at offset startAddr + LengthNumber.
                Toggle.LockerNumber nr = new Toggle.LockerNumber(dataAr[startAddr + 0],
                                                                 dataAr[startAddr + 1],
                                                                 dataAr[startAddr + 2],
                                                                 dataAr[startAddr + 3]);
                maintenanceInfo = new Toggle.MaintenanceInfo(nr, dataAr[startAddr + Toggle.LockerNumber.LengthNumber]);
                startAddr += Toggle.MaintenanceInfo.LengthMaintenanceInfo;
            }

            /* we read the auxiliary functions */
            if (tglFrame.appInfo.HasAuxFct)
            {
                auxiliaryFunction = new Toggle.AuxiliaryFunction(dataAr[startAddr]);
                startAddr += Toggle.AuxiliaryFunction.LengthAuxiliaryFunction;
            }
        }
        /// <summary>
        /// Returns an array of strings which consists of the locknumbers which are set in the card / segment. 
        /// 
        /// NOTE: if a locknumber is not set, it won't appear in the array!
        /// </summary>
        /// <returns>a array of locknumbers which are set and readable in the segment</returns>
        internal string[] LockerNumbersString
        {
            get
            {
                int len = 0;
                for (int i = 0; i < lockerNumberAr.Length; i++)
                {
                    if (lockerNumberAr[i].IsValid)
                    {
                        len++;
                    }
                }
                string[] nrs =  new string[len];
                for (int i = 0, cnt = 0; i < lockerNumberAr.Length; i++)
                {
                    if (lockerNumberAr[i].IsValid)
                    {
                        nrs[cnt] = lockerNumberAr[i].NumberStr;
                        cnt++;
                    }
                }
                return nrs;
            }
        }
        /// <summary>
        /// Unlike LockerNumbersString, this returns every slot including numbers that are not
        /// valid, in segment order.
        /// </summary>
        internal uint[] LockerNumbersInt32
        {
            get
            {
                uint[] nrArray = new uint[lockerNumberAr.Length];
                for (int i = 0; i < lockerNumberAr.Length; i++)
                {
                    nrArray[i] = lockerNumberAr[i].NumberInt32;
                }
                return nrArray;

            }
        }
        /// <summary>
        /// This method returns the MaintenanceInformation of the Tag. 
        /// </summary>
        /// <param name="lockerNumber">returns the toggleNumberCoding of the maintenanceInfo</param>
        /// <param name="info">returns the maintenanceInfo as byte</param>
        internal void MaintenanceInformation(ref uint lockerNumber, ref byte info)
        {
            lockerNumber = maintenanceInfo.NumberInt32;
            info = maintenanceInfo.MaintenanceInfoByte;
        }
        internal void MaintenanceInformation(ref string lockerNumber, ref bool batLow, ref bool clockLost)
        {
            maintenanceInfo.GetMaintenanceInfo(ref lockerNumber, ref batLow, ref clockLost);
        }
        /// <summary>
        /// Get the maintenanceInfo byte out of the segment
        /// </summary>
        /// <returns>maintenance info in byte format</returns>
        internal byte MaintenaceInformationByte()
        {
            return maintenanceInfo.MaintenanceInfoByte;
        }
        /// <summary>
        /// This method returns the auxiliary function data.
        /// </summary>
        /// <param name="counter">the counter value [-2^15 2^15]</param>
        /// <param name="potMaint">potential maintenance [0: no potential required], 
        ///                        [1: future potential maintenance indicator]</param>
        internal void AuxFunction(ref int counter, ref bool potMaint)
        {
            //get the aux function
            auxiliaryFunction.GetAuxiliaryFunction(ref counter, ref potMaint);
        }
        /// <summary>
        /// This method returns the auxiliary function counter value.
        /// </summary>
        /// <returns>the aux function counter value</returns>
        internal short AuxiliaryFunction_CounterValue()
        {
            return auxiliaryFunction.CounterValue;
        }
        /// <summary>
        /// This method returns the auxiliary function future potential maintenance value.
        /// </summary>
        /// <returns>the aux function potential maintenance value</returns>
        internal bool AuxiliaryFunction_PotentialMaint()
        {
            return auxiliaryFunction.PotentialMaint;
        }
        /// <summary>
        /// Get the auxiliary function byte out of the segment
        /// </summary>
        /// <returns>auxiliary function info in byte format</returns>
        internal byte AuxiliaryFunctionByte()
        {
            return auxiliaryFunction.AuxiliaryFunctionByte;
        }
    }
}
