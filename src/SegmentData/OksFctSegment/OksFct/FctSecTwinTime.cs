/*
 * Encodes and decodes a fixed-size time window record: a 4-byte start timestamp, a 4-byte stop
 * timestamp and a CRC-8 over those eight bytes. Set stores the window, and GetFunctionData writes
 * the 9-byte functionData. SetFunctionData reads it back in the same order and records a short
 * buffer or a CRC mismatch in fctDataFail. Get returns the stored window.
 */
using System;
using System.Collections.Generic;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct;

namespace Symelor.Kem.KemSegment.SegmentData.OksFctSegment.OksFct
{
    internal class FctSecTwinTime : OksFunction
    {
        private const int START_LENGTH = 4;
        private const int STOPP_LENGTH = 4;
        private const int CRC_LENGTH = 1;
        /// <summary>
        /// 4 + 4 + 1 = 9 bytes; the record has no variable part, so GetFctDataLength always returns
        /// this.
        /// </summary>
        private const int FUNCTIONDATA_LENGTH = START_LENGTH + STOPP_LENGTH + CRC_LENGTH;

        protected DateTime startDT;
        protected DateTime stopDT;
        protected byte crc_8;

        internal FctSecTwinTime()
            : base()
        {
            functType = OksFctType.SECURITY_TWIN_TIME;
            functionVersion = 1;
        }

        protected override void GetFunctionData()
        {
            // startzeit
            byte[] startByteAr = DateTimeToByteTimeStamp(startDT);

            // stoppzeitpunkt
            byte[] stopByteAr = DateTimeToByteTimeStamp(stopDT);

            // crc
            byte[] crcInAr = new byte[START_LENGTH + STOPP_LENGTH];
            // The checksum covers the start bytes followed by the stop bytes, matching the written
            // order, so SetFunctionData can rebuild the identical input.
            startByteAr.CopyTo(crcInAr, 0);
            stopByteAr.CopyTo(crcInAr, START_LENGTH);
            byte crc = GetCrc8(crcInAr);

            // write all in FunctionData
            this.functionData = new byte[GetFctDataLength()];
            // Offsets are 0 for start, 4 for stop and 8 for the CRC.
            int index = 0;
            startByteAr.CopyTo(functionData, index);
            index = index + START_LENGTH;
            stopByteAr.CopyTo(functionData, index);
            index = index + STOPP_LENGTH;
            functionData[index] = crc;
            index = index + CRC_LENGTH;
        }

        internal void Set(DateTime start, DateTime stop)
        {
            startDT = start;
            stopDT = stop;
        }

        /// <summary>
        /// Each field is bounds-checked before it is read; a failed check stops parsing, so later
        /// fields keep their previous values and no CRC comparison is made.
        /// </summary>
        protected override void SetFunctionData()
        {
            int index = 0;

            // startzeit
            if (IsStartIndAndLengthFail(index, START_LENGTH) == true)
            {
                // fail value already set
            }
            else
            {
                // Kept as a local array because the CRC comparison below needs these raw bytes
                // again.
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

                // analyse crc
                byte[] crcInAr = new byte[START_LENGTH + STOPP_LENGTH];
                startByteAr.CopyTo(crcInAr, 0);
                stopByteAr.CopyTo(crcInAr, START_LENGTH);
                byte crcnew = GetCrc8(crcInAr);
                // Only flags the mismatch; startDT and stopDT already hold the decoded values.
                if (crcnew != crc_8)
                {
                    this.fctDataFail = FunctionFail.CRC_FAIL;
                }
            }
        }

        /// <summary>
        /// Returns the window last given to Set or decoded by SetFunctionData.
        /// </summary>
        internal void Get(ref DateTime start, ref DateTime stop)
        {
            start = startDT;
            stop = stopDT;
        }

        protected override int GetFctDataLength()
        {
            return FUNCTIONDATA_LENGTH;
        }
    }
}
