namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment
{
    /// <summary>
    /// Decodes the application structure byte that sets the layout of the toggle data: locker
    /// numbers, then the optional maintenance info, then the optional auxiliary function.
    /// </summary>
    internal class ToggleAppInfo
    {
        //version and  information
        private byte appVersion;
        //struct in the application info
        private byte appStruct;


        /// <summary>
        /// Datenträger Application info.
        /// </summary>
        /// <param name="appMemVersion">Application version [0-255], 0=internal structure, 1=spec. V.3.1, 2=spec. >V.3.2, 3=future</param>
        /// <param name="appMemStruct">Application structure. 
        ///                            Caution: On writing the application info into the Datenträger or when loading the Datenträger object from the document/database, 
        ///                            the application structure has to match to the amount of authorisation/lock numbers!
        ///                            Bit 2-0 [0-7] number of lock numbers
        ///                            Bit 3   [0|1] maintenance info, 0=not present|1=present
        ///                            Bit 4   [0|1] auxiliary function info, 0=not present|1=present
        /// </param>
        internal void SetAppInfo(byte appMemVersion, byte appMemStruct)
        {
            this.appVersion = appMemVersion;
            this.appStruct = appMemStruct;
        }

        internal int AppData_AddressAppData
        {
            get { return 0; }
        }

        internal int AppData_AddressNumber
        {
            get 
            {
                return AppData_AddressAppData;            
            }
        }
        /// <summary>
        /// The optional fields lie right after the numbers; with 2 numbers the maintenance info
        /// starts at 8.
        /// </summary>
        internal int AppData_AddressMaintInfo
        {
            get 
            {
                return AppData_AddressNumber + AppData_LengthNumbers;
            }
        }
        /// <summary>
        /// When there is no maintenance info its length is 0, so the auxiliary function follows the
        /// numbers directly.
        /// </summary>
        internal int AppData_AddressAuxFct
        {
            get 
            {
                return AppData_AddressMaintInfo + AppData_LengthMaintInfo;
            }
        }

        /// <summary>
        /// ToggleReadFrame requires the data array to have exactly this length.
        /// </summary>
        internal int AppData_LengthAppData
        {
            get
            {
                return AppData_LengthNumbers + AppData_LengthMaintInfo + AppData_LengthAuxFct;
            }
        }
        internal int AppData_LengthNumbers
        {
            get 
            {
                return NumberOfLockNumbers * Toggle.LockerNumber.LengthNumber;
            }
        }
        internal int AppData_LengthMaintInfo
        {
            get 
            {
                return HasMaintInfo ? Toggle.MaintenanceInfo.LengthMaintenanceInfo : 0;
            }
        }
        internal int AppData_LengthAuxFct
        {
            get
            {
                return HasAuxFct ? Toggle.AuxiliaryFunction.LengthAuxiliaryFunction : 0;
            }
        }
        /// <summary>
        /// Application structure. 
        /// Caution: On writing the application info into the Datenträger or when loading the Datenträger object from the document/database, the application structure has to match to the amount of authorisation/lock numbers!
        /// Bit 2-0 [0-7] number of authorisation
        /// Bit 3   [0|1] maintenance info, 0=not present|1=present
        /// Bit 4   [0|1] auxiliary function info, 0=not present|1=present
        /// Bit 7-5 [*]   internal use only!
        /// </summary>
        internal int NumberOfLockNumbers
        {
            get
            {
                // Only bits 0-2 count, so there are at most 7 locker numbers; the upper bits do
                // not change the layout.
                return (7 & appStruct);
            }
        }
        internal bool HasMaintInfo
        {
            get 
            {
                if ((appStruct & 0x08) == 0x08)
                {
                    return true;
                }
                else 
                {
                    return false;
                }            
            }
        }
        internal bool HasAuxFct
        {
            get 
            {
                if ((appStruct & 0x10) == 0x10)
                {
                    return true;
                }
                else 
                {
                    return false;
                }            
            }
        }

        internal byte AppMemVersion
        {
            get { return this.appVersion; }
        }

        internal byte AppMemStruct
        {
            get { return this.appStruct; }
        }
    }
}
