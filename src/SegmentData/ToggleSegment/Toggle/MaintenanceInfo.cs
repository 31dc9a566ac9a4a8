namespace Symelor.Kem.KemSegment.SegmentData.ToggleSegment.Toggle
{
    using System;

    /// <summary>
    /// Class for a locker with one LEGIC maintenance medium, including the information for  
    /// battery low and real time clock lost, contained in one byte, handling.
    /// </summary>
    internal class MaintenanceInfo : LockerNumber
    {
        #region CONST
        /// <summary>
        /// The info is one byte stored after the locker number in the serialized form.
        /// </summary>
        private const int LENGTH_INFO = 1;
        /// <summary>
        /// Battery low and clock lost are separate bits of the same byte. The other bits are kept
        /// unchanged by the setters.
        /// </summary>
        private const byte BIT_BATTERY_LOW = 0x40;
        private const byte BIT_CLOCK_LOST = 0x10;
        #endregion CONST

        #region ATTRIBUTES
        /// <summary>
        /// Attribute of LEGIC mediums maintenance info. Includes battery low and real time 
        /// clock lost which are encoded in one byte.
        /// </summary>
        private byte maintenanceInfo;
        #endregion ATTRIBUTES

        #region PROPERTIES
        /// <summary>
        /// Property: fixed length of the maintenance info, in bytes
        /// </summary>
        private static int LengthInfo
        {
            get { return MaintenanceInfo.LENGTH_INFO; }
        }
        #endregion PROPERTIES

        #region CONSTRUKTOR
        /// <summary>
        /// Method: default constructor setting default.
        /// </summary>
        private void Default()
        {
            // Default is not called by the parameterless constructor. The byte starts at zero
            // there anyway, as the field default.
            this.maintenanceInfo = 0x00;
        }

        /// <summary>
        /// Constructor: setting with a new, locally generated, object.
        /// </summary>
        internal MaintenanceInfo() 
        {
        }

        /// <summary>
        /// Constructor: setting with an object from outside.
        /// </summary>
        /// <param name="numb">locker number</param>
        /// <param name="info">byte to copy</param>
        internal MaintenanceInfo(LockerNumber numb, byte info) : base(numb)
        {
            this.maintenanceInfo = info;
        }
        #endregion CONSTRUKTOR

        #region METHODS
        /// <summary>
        /// Method: gets the object's content back.
        /// </summary>
        /// <param name="numb">locker number</param>
        /// <param name="info">byte to get</param>
        internal void Get(ref LockerNumber numb, ref byte info)
        {
            this.Get(ref numb);
            info = this.maintenanceInfo;
        }

        /// <summary>
        /// Method: sets the object's contents from outside.
        /// </summary>
        /// <param name="numb">locker number</param>
        /// <param name="info">byte to set</param>
        internal void Set(LockerNumber numb, byte info)
        {
            base.Set(numb);
            this.maintenanceInfo = info;
        }

        /// <summary>
        /// Method: getting string and bool entries from the class.
        /// </summary>
        /// <param name="number">number</param>
        /// <param name="batLow">battery low</param>
        /// <param name="clkLost">clock lost</param>
        internal void GetMaintenanceInfo(ref string number, ref bool batLow, ref bool clkLost)
        {
            number = this.NumberStr;
            batLow = this.BatteryLow;
            clkLost = this.ClockLost;
        }

        /// <summary>
        /// Method: setting the Maintenance Info.
        /// </summary>
        /// <param name="number">number</param>
        /// <param name="batLow">battery low</param>
        /// <param name="clkLost">clock lost</param>
        internal void SetMaintenanceInfo(string number, bool batLow, bool clkLost)
        {
            // The number is set first. Each flag setter then changes only its own bit, so other
            // bits of an existing byte survive.
            this.NumberStr = number;
            this.BatteryLow = batLow;
            this.ClockLost = clkLost;
        }

        /// <summary>
        /// Method: telling the size of occupied memory, in bytes.
        /// </summary>
        /// <returns>length of the Maintenance Info entries, in bytes</returns>
        internal override int NumberOfBytes
        {
            get
            {
                // The length covers the locker number plus the info byte, not only the info byte.
                return MaintenanceInfo.LengthMaintenanceInfo;
            }
        }

        /// <summary>
        /// Method: getting an array containing the attributes of this object and their enclosed objects.
        /// </summary>
        /// <returns>byte array with all attributes</returns>
        internal override byte[] GetByteAr()
        {
            int index = 0;
            byte[] ar = new byte[this.NumberOfBytes];

            // Layout: the bytes of the locker number come first, and the info byte is the last
            // byte.
            base.GetByteAr().CopyTo(ar, index);
            index += base.NumberOfBytes;

            ar[index] = this.maintenanceInfo;
            return ar;
        }
        #endregion METHODS

        #region PROPERTIES
        /// <summary>
        /// Property: maintenance info or lock status byte.
        /// </summary>
        internal byte MaintenanceInfoByte
        {
            get
            {
                return this.maintenanceInfo;
            }
        }

        /// <summary>
        /// Property: bit value for battery low. True if battery is low.
        /// </summary>
        internal bool BatteryLow
        {
            get
            {
                if ((this.maintenanceInfo & BIT_BATTERY_LOW) == BIT_BATTERY_LOW)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    this.maintenanceInfo |= BIT_BATTERY_LOW;
                }
                else
                {
                    // The mask is built in unchecked mode because ~ on a byte yields a negative
                    // int. With 0x40 this gives 0xBF, which clears only bit 6.
                    this.maintenanceInfo &= unchecked((byte)~BIT_BATTERY_LOW);
                }
            }
        }

        /// <summary>
        /// Property: bit value for clock lost. True if clock is lost.
        /// </summary>
        internal bool ClockLost
        {
            get
            {
                if ((this.maintenanceInfo & BIT_CLOCK_LOST) == BIT_CLOCK_LOST)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    this.maintenanceInfo |= BIT_CLOCK_LOST;
                }
                else
                {
                    this.maintenanceInfo &= unchecked((byte)~BIT_CLOCK_LOST);
                }
            }
        }

        /// <summary>
        /// Property: length of the maintenance info, including the locker number, in bytes
        /// </summary>
        internal static int LengthMaintenanceInfo
        {
            get { return LengthInfo + LockerNumber.LengthNumber; }
        }

        #endregion PROPERTIES
    }
}
