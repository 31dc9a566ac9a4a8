/*
 * Builds and parses the byte payload of one OKS function made of a VALID_LENGTH-byte valid
 * timestamp, a count byte followed by reference UIDs, and a count byte followed by black list
 * entries that each hold a UID and a stop timestamp. Set or SetFunctionData fills the entry arrays
 * together with their counts and byte lengths. GetFunctionData and GetFctDataLength then rely on
 * those lengths, so one of the two must run before the payload is built. Get hands copies of the
 * entries back to the caller.
 */
namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    using System;
    using Symelor.Kem.KemSegment.LegicCommandCtr.LegicAdditionals;

    /// <summary>
    /// Function for the creation and handling of a mutation of an OKS traceback. This is 
    /// the black virtual mutation that means the OKS traceback containing only an black 
    /// virtual mutation list.
    /// </summary>
    internal class FctMutBlackVirtual : OksFunction
    {
        #region CONST
        /// <summary>
        /// Byte size of one timestamp. It is used for the valid date and, when parsing, for each
        /// black list stop date.
        /// </summary>
        private const int VALID_LENGTH = 4;
        #endregion CONST

        #region ATTRIBUTE
        protected DateTime valid;
        protected BlackListMedium[] blkList;
        protected LegicPrimeUid[] refList;

        /// <summary>
        /// Byte lengths are the count times the per-entry size. Set and SetFunctionData keep them
        /// in step with the counts, and GetFctDataLength sums them.
        /// </summary>
        protected int blkListCount;
        protected int blkListLength;
        protected int refListCount;
        protected int refListLength;
        #endregion ATTRIBUTE

        #region CONSTRUKTOR
        /// <summary>
        /// Constructor with attributes.
        /// </summary>
        internal FctMutBlackVirtual()
        {
            // The type and version set here identify this payload layout to the base class.
            this.functType = OksFctType.MUTATION_BLACK_VIRTUAL;
            this.functionVersion = 1;
        }
        #endregion CONSTRUKTOR

        #region METHODS
        /// <summary>
        /// Method: get the function data.
        /// </summary>
        protected override void GetFunctionData()
        {
            int index;
            int i;
            // Reference UID i is placed at offset i * LengthUid, so the array is exactly
            // refListLength bytes.
            byte[] refListAr = new byte[this.refListLength];
            for (i = 0; i < this.refListCount; i++)
            {
                this.refList[i].GetUidAsArray().CopyTo(refListAr, i * LegicPrimeUid.LengthUid);
            }

            byte[] blkListAr = new byte[this.blkListLength];
            for (i = 0; i < this.blkListCount; i++)
            {
                // Each black list slot starts with the UID, and the stop timestamp follows
                // directly at LengthUid within the same slot.
                this.blkList[i].GetUidAsArray().CopyTo(blkListAr, i * BlackListMedium.LengthBlackListMedium);
                byte[] stopDateAr = DateTimeToByteTimeStamp(this.blkList[i].GetStopDate());
                stopDateAr.CopyTo(blkListAr, (i * BlackListMedium.LengthBlackListMedium) + LegicPrimeUid.LengthUid);
            }

            byte[] validAr = DateTimeToByteTimeStamp(this.valid);

            // The complete function data array
            this.functionData = new byte[this.GetFctDataLength()];
            
            // Layout is the valid date at 0, the reference count at VALID_LENGTH, then the
            // references, then the black list count and entries. With 2 references, the black list
            // count byte sits at 5 + 2 * LengthUid.
            index = 0;
            validAr.CopyTo(this.functionData, index);
            index += FctMutBlackVirtual.VALID_LENGTH;

            this.functionData[index] = (byte)this.refListCount;
            index++;
            refListAr.CopyTo(this.functionData, index);
            index += this.refListLength;

            this.functionData[index] = (byte)this.blkListCount;
            index++;
            blkListAr.CopyTo(this.functionData, index);
            index += this.blkListLength;
        }

        /// <summary>
        /// Method: Set the function data for a specific OKS operation
        /// </summary>
        /// <param name="validDate">time entry for valid</param>
        /// <param name="blackList">black medium list to set</param>
        /// <param name="referenzList">reference medium list to set</param>
        internal void Set(DateTime validDate, BlackListMedium[] blackList, LegicPrimeUid[] referenzList)
        {
            int i;
            this.valid = validDate;
            // A null list is treated as empty, so its count and length become zero. With both
            // lists empty the payload is 4 + 1 + 0 + 1 + 0 = 6 bytes.
            if (blackList == null)
            {
                blackList = new BlackListMedium[0];
            }
            this.blkListCount = blackList.Length;
            this.blkList = new BlackListMedium[this.blkListCount];
            for (i = 0; i < this.blkListCount; i++)
            {
                this.blkList[i] = blackList[i].Copy();
            }
            // This precomputed length sizes the array in GetFunctionData and the total in
            // GetFctDataLength.
            this.blkListLength = this.blkListCount * BlackListMedium.LengthBlackListMedium;
            
            if (referenzList == null)
            {
                referenzList = new LegicPrimeUid[0];
            }
            this.refListCount = referenzList.Length; 
            this.refList = new LegicPrimeUid[this.refListCount];
            for (i = 0; i < this.refListCount; i++)
            {
                this.refList[i] = referenzList[i].Copy();
            }
            this.refListLength = this.refListCount * LegicPrimeUid.LengthUid;
        }

        /// <summary>
        /// Method: Process the function data.
        /// </summary>
        protected override void SetFunctionData()
        {
            int index = 0;

            // Valid day
            if (this.IsStartIndAndLengthFail(index, FctMutBlackVirtual.VALID_LENGTH))
            {
                return;
            }
            byte[] validAr = new byte[FctMutBlackVirtual.VALID_LENGTH];
            for (int i = 0; i < FctMutBlackVirtual.VALID_LENGTH; i++)
            {
                validAr[i] = this.functionData[index + i];
            }
            this.valid = ByteTimeStampToDateTime(validAr);
            index += FctMutBlackVirtual.VALID_LENGTH;

            // Reference List
            if (this.IsStartIndAndLengthFail(index, 1))
            {
                return;
            }
            // The count comes from a single byte, so a list holds 0 to 255 entries.
            this.refListCount = this.functionData[index];
            int refUidLength = LegicPrimeUid.LengthUid;
            this.refListLength = this.refListCount * refUidLength;
            index++;

            // The whole list is checked before the array is allocated, so a count larger than the
            // remaining data stops parsing here.
            if (this.IsStartIndAndLengthFail(index, this.refListLength))
            {
                return;
            }
            // Now the Reference list
            this.refList = new LegicPrimeUid[this.refListCount];
            for (int k = 0; k < this.refListCount; k++)
            {
                // Reference k is built from the four consecutive bytes at the start of its slot.
                this.refList[k] = new LegicPrimeUid(this.functionData[index + (k * refUidLength) + 0],
                                                    this.functionData[index + (k * refUidLength) + 1],
                                                    this.functionData[index + (k * refUidLength) + 2],
                                                    this.functionData[index + (k * refUidLength) + 3]);
            }
            index += this.refListLength;

            // Black List
            if (this.IsStartIndAndLengthFail(index, 1))
            {
                return;
            }
            this.blkListCount = this.functionData[index];
            int blkUidLength = BlackListMedium.LengthBlackListMedium;
            // A black list slot is LengthBlackListMedium bytes, holding the UID followed by the
            // stop timestamp.
            this.blkListLength = this.blkListCount * blkUidLength;
            index++;

            if (this.IsStartIndAndLengthFail(index, this.blkListLength))
            {
                return;
            }
            // Now the Black list
            this.blkList = new BlackListMedium[this.blkListCount];
            DateTime stopDay;
            // This buffer is refilled for each entry from the VALID_LENGTH bytes that follow the
            // UID in that slot.
            byte[] stopDayAr = new byte[FctMutBlackVirtual.VALID_LENGTH];
            for (int k = 0; k < this.blkListCount; k++)
            {
                LegicPrimeUid uid = new LegicPrimeUid(this.functionData[index + (k * blkUidLength) + 0],
                                                      this.functionData[index + (k * blkUidLength) + 1],
                                                      this.functionData[index + (k * blkUidLength) + 2],
                                                      this.functionData[index + (k * blkUidLength) + 3]);
                for (int i = 0; i < FctMutBlackVirtual.VALID_LENGTH; i++)
                {
                    stopDayAr[i] = this.functionData[index + (k * blkUidLength) + LegicPrimeUid.LengthUid + i];
                }
                stopDay = ByteTimeStampToDateTime(stopDayAr);
                this.blkList[k] = new BlackListMedium(uid, stopDay);
            }
            index += this.blkListLength;
        }

        /// <summary>
        /// Method: Get the entities of the function.
        /// </summary>
        /// <param name="validDate">time entry for valid</param>
        /// <param name="blackList">black medium list to get</param>
        /// <param name="referenzList">reference medium list to get</param>
        internal void Get(ref DateTime validDate, ref BlackListMedium[] blackList, ref LegicPrimeUid[] referenzList)
        {
            int i;

            // This requires blkList and refList to be assigned, either by Set or by a
            // SetFunctionData pass that reached both lists.
            validDate = this.valid;

            blackList = new BlackListMedium[this.blkList.Length];
            for (i = 0; i < this.blkList.Length; i++)
            {
                blackList[i] = this.blkList[i].Copy();
            }

            referenzList = new LegicPrimeUid[this.refList.Length]; 
            for (i = 0; i < this.refList.Length; i++)
            {
                referenzList[i] = this.refList[i].Copy();
            }
        }

        /// <summary>
        /// Method: gets the complete length of the function data
        /// </summary>
        /// <returns>length in bytes of data array</returns>
        protected override int GetFctDataLength()
        {
            // Example with 1 reference and 2 black list entries: 4 + 1 + LengthUid + 1 + 2 *
            // LengthBlackListMedium.
            return (FctMutBlackVirtual.VALID_LENGTH + 
                1 + this.refListLength + 
                1 + this.blkListLength + 0);
        }
        #endregion METHODS
    }
}
