/*
 * Holds a mutation replace function record whose data is a four-byte minute stamp followed by the
 * UID of the replacing medium. OksFunction.GetFctBytes calls GetFunctionData and wraps the result
 * in the header and the version footer. SetFctBytes cuts out the data and calls SetFunctionData to
 * parse it. Set and Get are the only way callers reach the two values.
 */
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    //*------------------------------------------------------------------------
    //* class FctMutReplace
    //* derived from OksFunction
    //*
    //* Description
    //* Implementation of Mutation 'Replace' function
    //*------------------------------------------------------------------------

    internal class FctMutReplace : OksFunction
    {
        //private
        const int VALID_LENGTH = 4;

        //func var
        protected System.DateTime valid;
        protected LegicPrimeUid replUid;

        internal FctMutReplace()
            : base()
        {
            this.functType = OksFctType.MUTATION_REPLACE;
            this.functionVersion = 1;
            this.replUid = new LegicPrimeUid();
        }

        /// <summary>
        /// Layout: a four byte timestamp, then the four byte UID of the replacing medium.
        /// </summary>
        protected override void GetFunctionData()
        {
            // The buffer is GetFctDataLength long, so the UID lands right after the stamp at
            // offset VALID_LENGTH.
            this.functionData = new byte[GetFctDataLength()];
            // Dates before the stamp base clamp to the base. Seconds are dropped because the stamp
            // counts whole minutes.
            DateTimeToByteTimeStamp(this.valid).CopyTo(this.functionData, 0);
            this.replUid.GetUidAsArray().CopyTo(this.functionData, VALID_LENGTH);
        }

        internal void Set(System.DateTime validDate, LegicPrimeUid replaceUid)
        {
            this.valid = validDate;
            this.replUid = replaceUid.Copy();
        }

        protected override void SetFunctionData()
        {
            // Data shorter than eight bytes sets INDEX_AND_LENGTH_FAIL and leaves valid and
            // replUid unchanged. Longer data passes the check, and its extra bytes are ignored.
            if (IsStartIndAndLengthFail(0, GetFctDataLength()))
            {
                return; // Message is set in method IsStartIndAndLengthFail.
            }
            byte[] validAr = new byte[VALID_LENGTH];
            for (int i = 0; i < VALID_LENGTH; i++)
            {
                validAr[i] = functionData[i];
            }
            // The conversion masks the stamp to its low 27 bits, so any flag bits in the fourth
            // byte do not shift the date.
            this.valid = ByteTimeStampToDateTime(validAr);
            this.replUid = new LegicPrimeUid(functionData[VALID_LENGTH],
                                             functionData[VALID_LENGTH + 1],
                                             functionData[VALID_LENGTH + 2],
                                             functionData[VALID_LENGTH + 3]);
        }

        internal void Get(ref System.DateTime validDate, ref LegicPrimeUid replaceUid)
        {
            validDate = this.valid;
            replaceUid = this.replUid.Copy();
        }

        protected override int GetFctDataLength()
        {
            // GetFunctionLength adds the five header and footer bytes to this to give the whole
            // record.
            return VALID_LENGTH + LegicPrimeUid.LengthUid;
        }
    }
}
