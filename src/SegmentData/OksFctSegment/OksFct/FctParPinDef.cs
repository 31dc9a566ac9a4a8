namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    //*------------------------------------------------------------------------
    //* class FctParPinDef
    //* derived from OksFunction
    //*
    //* Description
    //* Implementation of Parameter 'Pin definition' function
    //*------------------------------------------------------------------------

    internal class FctParPinDef : OksFunction
    {
        //member
        protected byte[] pin;
        //private
        const int PIN_LENGTH = 4;
        /// <summary>
        /// The function data consists of the PIN alone, always four bytes.
        /// </summary>
        const int FUNCTIONDATA_LENGTH = PIN_LENGTH;


        internal FctParPinDef()
            : base()
        {
            this.functType = OksFctType.PARAM_PIN_DEF;
            this.functionVersion = 1;
            this.pin = new byte[PIN_LENGTH];
        }
        /// <summary>
        /// Puts the function member variables in the right byte order to the function data.
        /// </summary>
        protected override void GetFunctionData()
        {
            // Writes the four PIN bytes at offset 0 of a freshly allocated buffer.
            base.functionData = new byte[GetFctDataLength()];
            int startIndPin = 0;

            pin.CopyTo(this.functionData, startIndPin);
            startIndPin += PIN_LENGTH;
        }
        /// <summary>
        /// Inputs shorter than four bytes overwrite only the leading bytes and keep the rest of the
        /// previous PIN; longer inputs are cut to the first four; null resets the PIN to zeros.
        /// </summary>
        internal void Set(byte[] foreBytePin)
        {
            if (foreBytePin == null)
            {
                pin = new byte[PIN_LENGTH];
                return;
            }
            if (foreBytePin.Length <= PIN_LENGTH)
            {
                foreBytePin.CopyTo(this.pin, 0);
            }
            if (foreBytePin.Length > PIN_LENGTH)
            {
                for (int i = 0; i < PIN_LENGTH; i++)
                {
                    pin[i] = foreBytePin[i];
                }
            }
        }

        protected override void SetFunctionData()
        {
            int start = 0; // start index
            byte[] pinAr;


            // The length check sets the fail message itself, and on failure the previous PIN stays
            // in place.
            if (IsStartIndAndLengthFail(start, PIN_LENGTH))
            {
                return; // Message is set in method IsStartIndAndLengthFail.
            }
            pinAr = new byte[PIN_LENGTH];

            for (int i = 0; i < PIN_LENGTH; i++)
            {
                pinAr[i] = functionData[start + i];
            }
            this.pin = pinAr;

            start += PIN_LENGTH;
        }
        /// <summary>
        /// Hands out the internal array itself, so changes the caller makes to it alter this
        /// function's PIN.
        /// </summary>
        internal void Get(ref byte[] foreBytePin)
        {
            foreBytePin = pin;
        }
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
