namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    //*------------------------------------------------------------------------
    //* class FctMutDelete
    //* derived from OksFunction
    //*
    //* Description
    //* Implementation of Mutation 'Delete' function
    //*------------------------------------------------------------------------

    internal class FctMutDelete : OksFunction
    {
        //private
        const int VALID_LENGTH = 4;
        
        //func var
        protected System.DateTime valid;
        /// <summary>
        /// The UIDs of the media to delete; each takes four bytes in the data.
        /// </summary>
        protected LegicPrimeUid[] delList;
        protected int delListCount;
        protected int delListLength;



        internal FctMutDelete()
            : base()
        {
            this.functType = OksFctType.MUTATION_DELETE;
            this.functionVersion = 1;
        }
        //*------------------------------------------------------------------------
        //* void getFunctionData()
        //*------------------------------------------------------------------------
        /// <summary>
        /// Puts the function member variables in the right byte order to the function data.
        /// </summary>
        protected override void GetFunctionData()
        {
            //VALID
            byte[] validAr = DateTimeToByteTimeStamp(this.valid);
            //DELETE LIST
            byte[] delListAr = new byte[this.delListLength];
            // Layout: a four byte timestamp, one count byte, then count * 4 UID bytes.
            for (int i = 0; i < this.delListCount; i++)
            {
                this.delList[i].GetUidAsArray().CopyTo(delListAr, i * LegicPrimeUid.LengthUid);
            }

            this.functionData = new byte[GetFctDataLength()];
            int start = 0;

            validAr.CopyTo(this.functionData, start);   //time stamp
            start += VALID_LENGTH;
            // The count is stored in a single byte, so only its low 8 bits are written; more than
            // 255 entries would not match the data length.
            this.functionData[start] = (byte)this.delListCount; //byte field length
            start += 1;
            delListAr.CopyTo(this.functionData, start);
            start += this.delListLength;
        }
        //*------------------------------------------------------------------------
        //* void set(Date* validDate,...) 
        //*------------------------------------------------------------------------
        /// <summary>
        /// With this methods the function member variables will be set.
        /// </summary>
        /// <param name="validDate">the valid date</param>
        /// <param name="mediumDeleteList">list with the legic ids of the mediums to be removed from the authorisation list </param>
        internal void Set(System.DateTime validDate, LegicPrimeUid[] mediumDeleteList)
        {
            this.valid = validDate;
            // Null is treated as an empty list, giving 5 bytes of function data.
            if (mediumDeleteList == null)
            {
                mediumDeleteList = new LegicPrimeUid[0];
            }
            this.delListCount = mediumDeleteList.Length;
            this.delList = new LegicPrimeUid[this.delListCount];
            for (int i = 0; i < this.delListCount; i++)
            {
                // Copies each UID so later changes by the caller do not affect the stored list.
                this.delList[i] = mediumDeleteList[i].Copy();
            }
            this.delListLength = this.delListCount * LegicPrimeUid.LengthUid;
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
            byte[] validAr;

            if (IsStartIndAndLengthFail(start, VALID_LENGTH))
            {
                return; // Message is set in method IsStartIndAndLengthFail.
            }
            validAr = new byte[VALID_LENGTH];
            for (int i = 0; i < VALID_LENGTH; i++)
            {
                validAr[i] = functionData[start + i];
            }
            valid = ByteTimeStampToDateTime(validAr);
            start += VALID_LENGTH;

            //list count[entries]
            if (IsStartIndAndLengthFail(start, 1))
            {
                return;
            }
            this.delListCount = functionData[start];
            int single = LegicPrimeUid.LengthUid;
            this.delListLength = this.delListCount * single;
            start += 1;

            //list
            if (IsStartIndAndLengthFail(start, this.delListLength))
            {
                return;
            }
            // A count byte of 3 needs 12 list bytes, read from offset 5.
            this.delList = new LegicPrimeUid[this.delListCount];
            for (int i = 0; i < this.delListCount; i++)
            {
                this.delList[i] = new LegicPrimeUid(functionData[start + i * single],
                                                    functionData[start + i * single + 1],
                                                    functionData[start + i * single + 2],
                                                    functionData[start + i * single + 3]);
            }
            start += this.delListLength;
        } 
        //*------------------------------------------------------------------------
        //* void get(Date* validDate,...)
        //*------------------------------------------------------------------------
        /// <summary>
        /// This method reads the function member variables.
        /// </summary>
        /// <param name="validDate">the valid date</param>
        /// <param name="mediumDeleteList">the legic prime ids to be removed from the authorisation list</param>
        internal void Get(ref System.DateTime validDate, ref LegicPrimeUid[] mediumDeleteList)
        {
            validDate = this.valid;
            //delete list
            mediumDeleteList = new LegicPrimeUid[this.delList.Length];
            for (int i = 0; i < this.delList.Length; i++)
            {
                mediumDeleteList[i] = this.delList[i].Copy();
            }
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
            // 5 is the four byte timestamp plus the one count byte.
            return 5 + this.delListLength;
        }
    }
}
