namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    //*------------------------------------------------------------------------
    //* class FctSecToggleMaint
    //* derived from OksFunction
    //*
    //* Description
    //* Implementation of Security 'Maintenance' function
    //*------------------------------------------------------------------------

    internal class FctSecToggleMaint : OksFunction
    {
        //private
        const int TOGGLE_LENGTH = 1;
        /// <summary>
        /// The second byte is always written as zero.
        /// </summary>
        const int ADDITIONAL = 1; // 1byte for initial maintenance indicator
        const int FUNCTIONDATA_LENGTH = TOGGLE_LENGTH + ADDITIONAL;
        //Function variables
        protected byte toggle;

        //private
        const short CLOSE = 32;                        //internal
        const short OPEN = 16;                         //internal

        private bool closer;
        private bool opener;
        private byte maintenance;

        internal FctSecToggleMaint()
            : base()
        {
            this.functType = OksFctType.SECURITY_MAINTENANCE;
            this.functionVersion = 1;
            System.Diagnostics.Debug.Assert(maintenance == 0);
            System.Diagnostics.Debug.Assert(!this.closer);
            System.Diagnostics.Debug.Assert(!this.opener);
        }
        //*------------------------------------------------------------------------
        //* void getFunctionData()
        //*------------------------------------------------------------------------
        /// <summary>
        /// Puts the function member variables in the right byte order to the function data.
        /// </summary>
        protected override void GetFunctionData()
        {
            // The whole maintenance byte is written, including any bits other than OPEN and CLOSE
            // that Set(byte) stored.
            toggle = maintenance;

            byte[] zeros = new byte[ADDITIONAL]; //initial maintenance indicator
            this.functionData = new byte[GetFctDataLength()];
            int start = 0;

            this.functionData[start] = this.toggle;
            start++;
            zeros.CopyTo(this.functionData, start);
            start += ADDITIONAL;


        }

        /// <summary>
        /// Changes only the OPEN and CLOSE bits and keeps all other bits of the maintenance byte.
        /// </summary>
        internal void Set(bool opener, bool closer)
        {
            if (opener)
            {
                this.maintenance |= (byte)OPEN;
            }
            else
            {
                this.maintenance &= unchecked((byte)(~OPEN));
            }

            if (closer)
            {
                this.maintenance |= (byte)CLOSE;
            }
            else
            {
                this.maintenance &= unchecked((byte)(~CLOSE));
            }
            this.opener = opener;
            this.closer = closer;
        }

        /// <summary>
        /// This sets the raw byte but not the opener and closer flags; Get(ref bool, ref bool)
        /// reflects them only after SetFunctionData.
        /// </summary>
        internal void Set(byte maintenanceByte)
        {
            this.maintenance = maintenanceByte;
        }

        //*------------------------------------------------------------------------
        //* void setFunctionData()
        //*------------------------------------------------------------------------
        /// <summary>
        /// Reads the function data and writes the function member variables.
        /// </summary>
        protected override void SetFunctionData()
        {
            int start = 0; // start index

            // Only the first byte is decoded.
            if (IsStartIndAndLengthFail(start, TOGGLE_LENGTH))
            {
                return; // Message is set in method IsStartIndAndLengthFail.
            }
            this.maintenance = functionData[start];
            this.opener = false;
            if ((maintenance & OPEN) == OPEN)
            {
                this.opener = true;
            }
            this.closer = false;
            if ((maintenance & CLOSE) == CLOSE)
            {
                this.closer = true;
            }
        }
        //*------------------------------------------------------------------------
        //* void get(Date* validDate,...)
        //*------------------------------------------------------------------------
        /// <summary>
        /// This method returns the function members.
        /// </summary>
        /// <param name="open">returns the opener flag</param>
        /// <param name="close">returns the closer flag</param>
        internal void Get(ref bool open, ref bool close)
        {
            open = opener;
            close = closer;
        }

        internal void Get(ref byte maintenanceByte)
        {
            maintenanceByte = this.maintenance;
        }
        //*------------------------------------------------------------------------
        //* private short[] getFunctionLength()
        //*------------------------------------------------------------------------
        /// <summary>
        /// Calculates the function length in the data array.
        /// </summary>
        /// <returns>the length in byte</returns>
        protected override int GetFctDataLength()
        {
            return FUNCTIONDATA_LENGTH;
        }
    }
}
