/*
 * Holds one mutation-insert function: a validity time, one reference UID and a list of up to 255
 * UIDs, and converts them to and from the function's byte array. Set fills the fields from caller
 * values, while SetFunctionData fills them by parsing functionData. GetFunctionData writes them
 * back out as time, reference, count byte and list, in an array sized by GetFctDataLength. Get
 * hands out copies. insListCount and insListLength have to stay in step, because the length drives
 * both the array size and the parse bounds.
 */
using System;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct;


namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    /// <summary>
    /// Zugehörige Function beinhaltet:
    /// -mIns = MUTATION_INSERT Mutations Insert-Function	
    /// </summary>
    internal class FctMutInsert : OksFunction
    {
        /// <summary>
        /// Byte widths of the reference and time sections; together with the one count byte they
        /// make the fixed 9-byte head that GetFctDataLength adds to the list length.
        /// </summary>
        private const int REF_LENGTH = 4;
        private const int VALID_LENGTH = 4;


        #region FELDER
        protected DateTime valid;
        /// <summary>
        /// Held as copies made in Set or built fresh in SetFunctionData, so later changes to the
        /// caller's objects do not reach it.
        /// </summary>
        protected LegicPrimeUid refUid;
        protected LegicPrimeUid[] insList;
        protected int insListCount;
        /// <summary>
        /// Byte length of the list, set in both Set and SetFunctionData to insListCount times
        /// LegicPrimeUid.LengthUid; for three UIDs of four bytes it is 12.
        /// </summary>
        protected int insListLength;
        #endregion FELDER


        #region KONSTRUKTOREN

        /// <summary>
        /// Fixes the function type to MUTATION_INSERT with version 1; the data fields stay empty
        /// until Set or SetFunctionData runs.
        /// </summary>
        internal FctMutInsert()
        {
            functType = OksFctType.MUTATION_INSERT;
            functionVersion = 0x01;
        }
        #endregion KONSTRUKTOREN


        #region METHODS
        /// <summary>
        /// 4 Byte VALID_DATE_TIME
        /// 4 Byte MEDIENREFERENZ
        /// 1 Byte INSERTLIST_COUNTER
        /// INSERTLIST_COUNTER * 4 Byte INSERTLIST
        /// </summary>
        protected override void GetFunctionData()
        {
            // Needs refUid, and insList for any non-zero count, already filled by Set or by a
            // parsed functionData, since both are dereferenced below.
            byte[] insDateArr = this.DateTimeToByteTimeStamp(valid);            
            byte[] insListArr = new byte[this.insListLength];
            int i = 0;
            for (; i < this.insListCount; i++)
            {
                // Each UID is placed at i times LengthUid, so with four-byte UIDs the second one
                // lands at offset 4 of insListArr.
                this.insList[i].GetUidAsArray().CopyTo(insListArr, i * LegicPrimeUid.LengthUid);
            }
            // Offsets in the result are time at 0, reference at 4, count at 8 and list from 9; two
            // four-byte UIDs give a 17-byte array.
            this.functionData = new byte[this.GetFctDataLength()];
            int fctDataIndex = 0x00000000;
            insDateArr.CopyTo(this.functionData, fctDataIndex);
            fctDataIndex = fctDataIndex + FctMutInsert.VALID_LENGTH;
            refUid.GetUidAsArray().CopyTo(this.functionData, fctDataIndex);
            fctDataIndex = fctDataIndex + FctMutInsert.REF_LENGTH;
            // The count is stored in one byte; Set takes at most 255 entries.
            this.functionData[fctDataIndex] = (byte)this.insListCount;
            fctDataIndex++;
            insListArr.CopyTo(this.functionData, fctDataIndex);
            fctDataIndex = fctDataIndex + this.insListLength;            
        }

        /// <summary>
        /// Takes copies of the reference and the list. A null reference becomes a default UID, and
        /// a null list becomes empty, giving a function length of 9. A list of more than 255 UIDs
        /// does not fit the count byte and is refused.
        /// </summary>
        internal void Set(DateTime validDate, LegicPrimeUid mediumReferenz, LegicPrimeUid[] mediumInsertList)
        {
            this.valid = validDate;

            if (mediumReferenz == null)
            {
                mediumReferenz = new LegicPrimeUid();
            }
            this.refUid = mediumReferenz.Copy();
            if (mediumInsertList == null)
            {
                mediumInsertList = new LegicPrimeUid[0];
            }
            if (mediumInsertList.Length > byte.MaxValue)
            {
                throw new ArgumentOutOfRangeException("mediumInsertList");
            }
            this.insListCount = mediumInsertList.Length;
            this.insList = new LegicPrimeUid[this.insListCount];

            for(int i = 0; i < this.insListCount; i++)
            {
                this.insList[i] = mediumInsertList[i].Copy();
            }
            // Recomputed here so that GetFctDataLength and GetFunctionData size the list for the
            // new count.
            this.insListLength = this.insListCount * LegicPrimeUid.LengthUid;
        }
        /// <summary>
        /// 4 Byte VALID_DATE_TIME
        /// 4 Byte MEDIENREFERENZ
        /// 1 Byte INSERTLIST_COUNTER
        /// INSERTLIST_COUNTER * 4 Byte INSERTLIST
        /// </summary>
        protected override void SetFunctionData()
        {
            /**************************************
             * Section: VALID_DATE_TIME
             */
            int fctDataStartIndex = 0x00000000;
            // Each section returns early when the data is too short, which leaves the fields from
            // that section onward unchanged from before; a list cut short is emptied with its count.
            if (IsStartIndAndLengthFail(fctDataStartIndex, FctMutInsert.VALID_LENGTH)) { return; }
            byte[] byteTimeArr = new byte[FctMutInsert.VALID_LENGTH];
            for (int i = 0; i < FctMutInsert.VALID_LENGTH; i++)
            {
                byteTimeArr[i] = this.functionData[fctDataStartIndex + i];

            }
            this.valid = this.ByteTimeStampToDateTime(byteTimeArr);
            fctDataStartIndex = fctDataStartIndex + FctMutInsert.VALID_LENGTH;



            /**************************************
             * Section: MEDIENREFERENZ
             */
            if (IsStartIndAndLengthFail(fctDataStartIndex, FctMutInsert.REF_LENGTH)) { return; }
            this.refUid = new LegicPrimeUid(
                                            this.functionData[fctDataStartIndex], this.functionData[fctDataStartIndex + 0x00000001],
                                            this.functionData[fctDataStartIndex + 0x00000002], this.functionData[fctDataStartIndex + 0x00000003]
                                           );
            fctDataStartIndex = fctDataStartIndex + FctMutInsert.REF_LENGTH;


            /**************************************
             * Section: INSERTLIST_COUNTER
             */
            if (IsStartIndAndLengthFail(fctDataStartIndex, 0x00000001)) { return; }
            // The count byte allows 0 to 255 entries. insListLength is derived from it before the
            // list section checks that enough bytes follow.
            this.insListCount = this.functionData[fctDataStartIndex];
            int insListStepLength = LegicPrimeUid.LengthUid;
            this.insListLength = this.insListCount * insListStepLength;
            fctDataStartIndex++;


            /**************************************
             * Section: INSERTLIST
             */
            if (IsStartIndAndLengthFail(fctDataStartIndex, this.insListLength)) { this.Set(this.valid, this.refUid, null); return; }
            // Entry i is read from offset 9 plus i times LengthUid, four bytes at a time. With a
            // count of 2 and four-byte UIDs, this reads offsets 9 to 12 and then 13 to 16.
            this.insList = new LegicPrimeUid[this.insListCount];
            for (int i = 0; i < this.insListCount; i++)
            {
                this.insList[i] = new LegicPrimeUid(
                                                        this.functionData[fctDataStartIndex + (i * insListStepLength)    ], this.functionData[fctDataStartIndex + (i * insListStepLength) + 0x00000001],
                                                        this.functionData[fctDataStartIndex + (i * insListStepLength) + 0x00000002], this.functionData[fctDataStartIndex + (i * insListStepLength) + 0x00000003]
                                                   );
            }
            fctDataStartIndex = fctDataStartIndex + this.insListLength;
        }

        /// <summary>
        /// Returns copies, so the caller cannot change this function through them. validDate and
        /// the list are replaced, but the reference object passed in is filled through CopyFrom and
        /// must already exist. insList must have been built by Set or by a parse that reached the
        /// list section.
        /// </summary>
        internal void Get(ref DateTime validDate, ref LegicPrimeUid mediumReferenz, ref LegicPrimeUid[] mediumInsertList)
        {
            validDate = this.valid;           
            mediumReferenz.CopyFrom(this.refUid);
               
            mediumInsertList = new LegicPrimeUid[this.insList.Length];
            for(int i = 0; i < this.insList.Length; i++)
            {
                mediumInsertList[i] = this.insList[i].Copy();
            }
        }

        protected override int GetFctDataLength()
        {
            // 9 is VALID_LENGTH plus REF_LENGTH plus the count byte, so an empty list gives 9 and
            // two four-byte UIDs give 17.
            return 9 + this.insListLength;
        }
        #endregion METHODS		
    }
}
