namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    //*------------------------------------------------------------------------
    //* class FctMutBlackVisitor
    //* derived from OksFunction
    //*
    //* Description
    //* Implementation of Mutation 'Black list visitor' function
    //*------------------------------------------------------------------------

    internal class FctMutBlackVisitor : OksFunction
    {
        //private
        const int VALID_LENGTH = 4;

        //func var
        protected System.DateTime valid;
        /// <summary>
        /// Each blacklist entry takes 8 bytes: a four byte UID, then a four byte stop date.
        /// </summary>
        protected BlackListMedium[] blkList;
        protected LegicPrimeUid[] actList;

        protected int blkListCount;
        protected int blkListLength;
        protected int actListCount;
        protected int actListLength;



        internal FctMutBlackVisitor()
            : base()
        {
            this.functType = OksFctType.MUTATION_BLACK_VISITOR;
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
            //ACTUATOR LIST
            byte[] actListAr = new byte[this.actListLength];
            // Layout: timestamp(4), actuator count(1), actuators(count*4), blacklist count(1),
            // blacklist entries(count*8).
            for (int i = 0; i < this.actListCount; i++)
            {
                this.actList[i].GetUidAsArray().CopyTo(actListAr, i * LegicPrimeUid.LengthUid);
            }
            //BLACK LIST
            byte[] blkListAr = new byte[this.blkListLength];
            for (int i = 0; i < this.blkListCount; i++)
            {
                this.blkList[i].GetUidAsArray().CopyTo(blkListAr, i * BlackListMedium.LengthBlackListMedium);
                //Date of this member
                byte[] date = DateTimeToByteTimeStamp(this.blkList[i].GetStopDate());
                // The entry date follows its UID, so entry i spans offsets i*8 to i*8+7 in the
                // block.
                date.CopyTo(blkListAr, i * BlackListMedium.LengthBlackListMedium + LegicPrimeUid.LengthUid);
            }



            this.functionData = new byte[GetFctDataLength()];
            int start = 0;

            validAr.CopyTo(this.functionData, start);   //timestamp
            start += VALID_LENGTH;
            // The counts are stored in single bytes; lists with more than 255 entries would not
            // match the computed length.
            this.functionData[start] = (byte)this.actListCount; //byte field length
            start += 1;
            actListAr.CopyTo(this.functionData, start);
            start += this.actListLength;
            this.functionData[start] = (byte)this.blkListCount; //byte field length
            start += 1;
            blkListAr.CopyTo(this.functionData, start);
            start += this.blkListLength;
        }
        //*------------------------------------------------------------------------
        //* void set(Date* validDate,...)
        //*------------------------------------------------------------------------
        /// <summary>
        /// With this methods the function member variables will be set.
        /// </summary>
        /// <param name="validDate">the valid date</param>
        /// <param name="blackList">list with LegicPrimeUid and DateTime, containing the medium to be blacklisted</param>
        /// <param name="actuatorList">legic prime ids of the mediums who are allowed to blacklist</param>
        internal void Set(System.DateTime validDate, BlackListMedium[] blackList, LegicPrimeUid[] actuatorList)
        {
            this.valid = validDate;
            // Null lists are treated as empty lists; with both empty the data is 6 bytes long.
            if (blackList == null)
            {
                blackList = new BlackListMedium[0];
            }
            this.blkListCount = blackList.Length;
            this.blkList = new BlackListMedium[this.blkListCount];
            for (int i = 0; i < this.blkListCount; i++)
            {
                // Entries are copied so the caller cannot change the stored lists afterwards.
                this.blkList[i] = blackList[i].Copy();
            }
            this.blkListLength = this.blkListCount * BlackListMedium.LengthBlackListMedium;

            if (actuatorList == null)
            {
                actuatorList = new LegicPrimeUid[0];
            }
            this.actListCount = actuatorList.Length;
            this.actList = new LegicPrimeUid[this.actListCount];
            for (int i = 0; i < this.actListCount; i++)
            {
                this.actList[i] = actuatorList[i].Copy();
            }
            this.actListLength = this.actListCount * LegicPrimeUid.LengthUid;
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

            //number of entries in the following field
            if (IsStartIndAndLengthFail(start, 1))
            {
                return;
            }
            // The actuator count comes first in the data, before the blacklist, which is the
            // reverse order of the Set parameters.
            this.actListCount = functionData[start];
            int actUidLength = LegicPrimeUid.LengthUid;
            this.actListLength = this.actListCount * actUidLength;
            start += 1;

            //list [4]
            if (IsStartIndAndLengthFail(start, this.actListLength))
            {
                return;
            }
            this.actList = new LegicPrimeUid[this.actListCount];
            for (int i = 0; i < this.actListCount; i++)
            {
                this.actList[i] = new LegicPrimeUid(functionData[start + i * actUidLength],
                                                    functionData[start + i * actUidLength + 1],
                                                    functionData[start + i * actUidLength + 2],
                                                    functionData[start + i * actUidLength + 3]);
            }
            start += this.actListLength;

            //number of entries in the following field
            if (IsStartIndAndLengthFail(start, 1))
            {
                return;
            }
            // The blacklist count sits at 5 + actListLength; with 2 actuators that is offset 13.
            this.blkListCount = functionData[start];
            int blkUidLength = BlackListMedium.LengthBlackListMedium;
            this.blkListLength = this.blkListCount * blkUidLength;
            start += 1;

            //list [8x8=8x(uid+dat)]
            if (IsStartIndAndLengthFail(start, this.blkListLength))
            {
                // On a failed bounds check, the parts read earlier stay updated while the
                // blacklist keeps its old values.
                return;
            }
            this.blkList = new BlackListMedium[this.blkListCount];
            LegicPrimeUid pId;
            System.DateTime dat;
            // The buffer is reused for every entry, so ByteTimeStampToDateTime must not keep a
            // reference to it.
            byte[] stopDateAr = new byte[VALID_LENGTH];
            for (int i = 0; i < this.blkListCount; i++)
            {
                pId = new LegicPrimeUid(functionData[start + i * blkUidLength],
                                        functionData[start + i * blkUidLength + 1],
                                        functionData[start + i * blkUidLength + 2],
                                        functionData[start + i * blkUidLength + 3]);

                for (int j = 0; j < VALID_LENGTH; j++)
                {
                    stopDateAr[j] = functionData[start + i * blkUidLength + LegicPrimeUid.LengthUid + j];
                }
                dat = ByteTimeStampToDateTime(stopDateAr);

                this.blkList[i] = new BlackListMedium(pId, dat);
            }
            start += this.blkListLength;
        }
        //*------------------------------------------------------------------------
        //* void get(Date* validDate,...)
        //*------------------------------------------------------------------------
        /// <summary>
        /// This method reads the function member variables.
        /// </summary>
        /// <param name="validDate">the valid date</param>
        /// <param name="blackList">list with LegicPrimeUid and DateTime, containing the medium to be blacklisted</param>
        /// <param name="actuatorList">legic prime ids of the mediums who are visitor actuator</param>
        internal void Get(ref System.DateTime validDate, ref BlackListMedium[] blackList, ref LegicPrimeUid[] actuatorList)
        {
            validDate = this.valid;
            //black list
            blackList = new BlackListMedium[this.blkList.Length];
            for (int i = 0; i < this.blkList.Length; i++)
            {
                blackList[i] = this.blkList[i].Copy();
            }
            //actuator list
            actuatorList = new LegicPrimeUid[this.actList.Length];
            for (int i = 0; i < this.actList.Length; i++)
            {
                actuatorList[i] = this.actList[i].Copy();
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
            // 5 covers the timestamp and the actuator count, and the extra 1 is the blacklist
            // count byte.
            return 5 + this.actListLength + 1 + this.blkListLength;
        }
    }
}
