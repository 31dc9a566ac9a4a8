/*
 * Serializes and parses a visitor authorization record held in functionData. The record is a start
 * timestamp, a stop timestamp, a CRC-8 over those two timestamps, a one-byte entry count and then
 * that many LegicPrimeUid values. Set fills the fields, and GetFunctionData turns them into bytes
 * sized by GetFctDataLength. SetFunctionData does the reverse, recording failures in fctDataFail
 * through IsStartIndAndLengthFail or a CRC mismatch. Get hands out copies of the stored UIDs.
 */
using System;
using System.Collections.Generic;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    internal class FctAuthVisitor : OksFunction
    {
        private const int START_LENGTH = 4;
        private const int STOPP_LENGTH = 4;
        private const int CRC_LENGTH = 1;
        private const int LIST_LENGTH_LENGTH = 1;

        protected DateTime startDT;
        protected DateTime stopDT;
        protected byte crc_8;
        protected LegicPrimeUid[] actList;      // must initialized  with new and new constructor for each item in list
        protected int actListCount;
        /// <summary>
        /// Byte size of the encoded list, kept equal to actListCount * LegicPrimeUid.LengthUid by
        /// both Set and SetFunctionData; GetFctDataLength depends on it.
        /// </summary>
        protected int actListLength;
        // constructor

        internal FctAuthVisitor()
            : base()
        {
            functType = OksFctType.AUTH_VISITOR;
            functionVersion = 1;
        }

        protected override void GetFunctionData()
        {
            // list in own bufferarray / to get list lenght and addup the total legth of the fieldstream
            // begin of functiondata should be independent of the length of the timeinterval

            // startzeit
            byte[] startByteAr = DateTimeToByteTimeStamp(startDT);

            // stoppzeitpunkt
            byte[] stopByteAr = DateTimeToByteTimeStamp(stopDT);

            // print the list in bufferarray to add up its length break by break by break...
            byte[] actListAr = new byte[this.actListLength];
            // Entry i lands at offset i * LegicPrimeUid.LengthUid, so the entries lie back to back
            // with no separators.
            for (int index = 0; index < this.actListCount; index++)
            {
                actList[index].GetUidAsArray().CopyTo(actListAr, index * LegicPrimeUid.LengthUid);
            }

            // crc
            byte[] crcInAr = new byte[START_LENGTH + STOPP_LENGTH];
            // The CRC input is only the eight timestamp bytes, so a changed UID list does not
            // change the checksum.
            startByteAr.CopyTo(crcInAr, 0);
            stopByteAr.CopyTo(crcInAr, START_LENGTH);
            byte crc = GetCrc8(crcInAr);

            // write all in FunctionData
            this.functionData = new byte[GetFctDataLength()];
            int ind = 0;
            startByteAr.CopyTo(functionData, ind);
            ind = ind + START_LENGTH;
            stopByteAr.CopyTo(functionData, ind);
            ind = ind + STOPP_LENGTH;
            functionData[ind] = crc;
            ind = ind + CRC_LENGTH;
            // The count occupies a single byte, so only its low eight bits are written.
            functionData[ind] = (byte)this.actListCount;
            ind++;
            actListAr.CopyTo(functionData, ind);
            ind = ind + this.actListLength;
        }

        internal void Set(DateTime start, DateTime stop, LegicPrimeUid[] actuatorList)
        {
            startDT = start;
            stopDT = stop;
            // A null list is treated as empty, giving count 0, length 0 and a zero count byte in
            // the encoded data.
            if (actuatorList == null)
            {
                actuatorList = new LegicPrimeUid[0];
            }
            this.actListCount = actuatorList.Length;
            this.actList = new LegicPrimeUid[actListCount];

            for (int index = 0; index < this.actListCount; index++)
            {
                this.actList[index] = actuatorList[index].Copy();
            }

            this.actListLength = actListCount * LegicPrimeUid.LengthUid;

        }

        /// <summary>
        /// Changes only the time window; the stored list and its lengths keep whatever the last Set
        /// or SetFunctionData left, so a later encoding still includes them.
        /// </summary>
        internal void Set(DateTime start, DateTime stop)
        {
            startDT = start;
            stopDT = stop;
        }

        /// <summary>
        /// Reads functionData in the order GetFunctionData writes it; an early return leaves later
        /// fields with their previous values and skips the CRC comparison.
        /// </summary>
        protected override void SetFunctionData()
        {
            int index = 0;

            // startzeit
            if (IsStartIndAndLengthFail(index, START_LENGTH) == true)
            {
                // fail value already set
                return;
            }
            // Kept as a local array because the CRC check at the end needs these raw bytes again.
            byte[] startByteAr = new byte[START_LENGTH];
            for (int counter = 0; counter < START_LENGTH; counter++)
            {
                startByteAr[counter] = functionData[index + counter];
            }
            startDT = ByteTimeStampToDateTime(startByteAr);
            index = index + START_LENGTH;

            // stoppzeitpunkt
            if (IsStartIndAndLengthFail(index, STOPP_LENGTH) == true)
            {
                // fail value already set
                return;
            }

            byte[] stopByteAr = new byte[STOPP_LENGTH];
            for (int counter = 0; counter < STOPP_LENGTH; counter++)
            {
                stopByteAr[counter] = functionData[index + counter];
            }
            stopDT = ByteTimeStampToDateTime(stopByteAr);
            index = index + STOPP_LENGTH;

            // crc
            if (IsStartIndAndLengthFail(index, CRC_LENGTH) == true)
            {
                // fail value already set
                return;
            }
            crc_8 = functionData[index];
            index = index + CRC_LENGTH;


            // length of actlist
            if (IsStartIndAndLengthFail(index, LIST_LENGTH_LENGTH) == true)
            {
                // fail value already set
                return;
            }
            // The count byte yields 0 to 255 entries; the list length derived from it is what the
            // next bounds check tests, so a count larger than the remaining data stops parsing
            // there.
            actListCount = functionData[index];
            int singleElemLength = LegicPrimeUid.LengthUid;
            actListLength = actListCount * singleElemLength;
            index++;

            // actlist
            if (IsStartIndAndLengthFail(index, actListLength) == true)
            {
                // fail value already set
                return;
            }

            actList = new LegicPrimeUid[actListCount];
            for (int indBreak = 0; indBreak < actListCount; indBreak++)
            {
                // Each entry is built from four consecutive bytes starting at its element offset.
                actList[indBreak] = new LegicPrimeUid(functionData[index + indBreak * singleElemLength + 0],
                                                        functionData[index + indBreak * singleElemLength + 1],
                                                        functionData[index + indBreak * singleElemLength + 2],
                                                        functionData[index + indBreak * singleElemLength + 3]);
            }
            index = index + actListLength;

            // analyse crc
            byte[] crcInAr = new byte[START_LENGTH + STOPP_LENGTH];
            startByteAr.CopyTo(crcInAr, 0);
            stopByteAr.CopyTo(crcInAr, START_LENGTH);
            byte crcnew = GetCrc8(crcInAr);
            // A mismatch is only recorded; the decoded times and list stay in the fields.
            if (crcnew != crc_8)
            {
                this.fctDataFail = FunctionFail.CRC_FAIL;
            }
        }

        /// <summary>
        /// Times are returned as they are, and every UID is a fresh copy, so changing the returned
        /// array leaves this object unchanged.
        /// </summary>
        internal void Get(ref DateTime start, ref DateTime stop, ref LegicPrimeUid[] actuatorList)
        {
            start = startDT;
            stop = stopDT;

            actuatorList = new LegicPrimeUid[this.actList.Length];
            for (int index = 0; index < this.actList.Length; index++)
            {
                actuatorList[index] = this.actList[index].Copy();
            }
        }

        protected override int GetFctDataLength()
        {
            // Ten fixed bytes plus the list, e.g. 10 + 3 * LegicPrimeUid.LengthUid for three
            // entries.
            return START_LENGTH + STOPP_LENGTH + CRC_LENGTH + LIST_LENGTH_LENGTH + actListLength;
        }
    }
}
