/*
 * Checks that function records built by a write OksFctFrame come back from a read frame fed the
 * same bytes, and that damaged bytes raise the matching SegDataFail. WrittenAppData assembles the
 * application data by placing the write frame's data and hash at their addresses. A test may then
 * flip chosen bytes, and ReadBack parses the result in a fresh frame. Results are taken from the
 * static SegDataFail.CurrentFail right after each read. The assembly-wide attribute turns off
 * parallel tests, so no other test's read can change that value between a read and its assertion.
 */
using System;
using System.Linq;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Symelor.Kem.KemSegment.Tests
{
    public class FctFrameTests
    {
        /// <summary>
        /// The write and the read frame share this medium UID and AVC, so IsAvcCorrect holds on the
        /// read side; FctJobTests shows that reading with another AVC ends in a hash failure.
        /// </summary>
        private static readonly LegicPrimeUid medium = new LegicPrimeUid(0x11, 0x22, 0x33, 0x44);
        private static readonly LegicPrimeUid avc = new LegicPrimeUid(0xA1, 0xB2, 0xC3, 0xD4);
        private static readonly DateTime start = new DateTime(2026, 3, 1, 8, 15, 0);
        private static readonly DateTime stop = new DateTime(2026, 9, 30, 18, 45, 0);
        // twin time record: after the 13 byte protection record, header 4, two stamps of 4
        private const int TwinTimeRecord = 13;
        /// <summary>
        /// 25 = 13 + 4 + 8, the first byte after the two time stamps, which
        /// CorruptedTimeCrcIsReported treats as the record's CRC; the mutation test reuses offset
        /// 25 because its insert record sits in the same place.
        /// </summary>
        private const int TwinTimeCrc = TwinTimeRecord + 4 + 8;

        /// <summary>
        /// Both the write and the read frame start here, so they agree on the medium, the AVC, a
        /// segment length given as 3 + 2 + 120 and app info bytes 1, 0; FctJobTests reads back the
        /// same first byte 1 as segment organisation 1.
        /// </summary>
        private static OksFctFrame NewFrame(OksFctJob job)
        {
            OksFctFrame frame = new OksFctFrame();
            frame.SetJob(job);
            frame.CurrentMedium = medium;
            frame.SetAvc(avc);
            frame.SegmentLengthFromSscOn = 3 + 2 + 120;
            frame.DataFromRead_AppInfo(new byte[] { 1, 0 });
            return frame;
        }

        /// <summary>The application data as the write frame builds it, with the hash in place.</summary>
        private static byte[] WrittenAppData(bool withHash, Action<OksFctFrame> setFunctions = null)
        {
            // A fresh write frame per call, so each test's data carries only the SPC and the
            // functions of its own setFunctions.
            OksFctFrame frame = NewFrame(OksFctJob.OksFctSeg_WriteAppData);
            frame.SetSecSysProtSpc(new byte[] { 7, 8, 9 });
            (setFunctions ?? SetFunctions)(frame);
            // The buffer spans the whole application data, zero-filled, and the copies below turn
            // card addresses into buffer offsets by subtracting AppDataStartAddress.
            byte[] data = new byte[frame.ApplicationDataLength];
            frame.AppMem_DataToWrite.CopyTo(data, frame.AppMem_AddressToWrite - frame.AppDataStartAddress);
            if (withHash)
            {
                // Leaving this out keeps the hash bytes at zero, which
                // FunctionsWithoutHashAreRefused expects to be read as HashMissing.
                frame.HashData.CopyTo(data, frame.HashAddress - frame.AppDataStartAddress);
            }
            return data;
        }

        private static void SetFunctions(OksFctFrame frame)
        {
            frame.SetSecTwinTime(start, stop);
            frame.SetParPinDef(new byte[] { 1, 2, 3, 4 });
            // UIDs 1 2 3 4 and 5 6 7 8 read back as PrimeId 04030201 and 08070605: PrimeId gives
            // the four bytes in reverse order as hex.
            frame.SetMutDelete(start, new[] { new LegicPrimeUid(1, 2, 3, 4), new LegicPrimeUid(5, 6, 7, 8) });
            frame.SetMutReplace(stop, new LegicPrimeUid(9, 9, 9, 9));
            // Set as a blacklist-and-visitor function but read back through GetMutBlackActL, which
            // returns the blacklisted medium with its stop date and the visitor list in the list
            // parameter.
            frame.SetMutBlackVisitor(start, new[] { new BlackListMedium(new LegicPrimeUid(4, 3, 2, 1), stop) }, new[] { new LegicPrimeUid(6, 6, 6, 6) });
            frame.SetAuthVirtual(start, stop, new[] { new LegicPrimeUid(3, 3, 3, 3) });
        }

        /// <summary>
        /// Built like the writer except for the job, so only the data bytes pass from one frame to
        /// the other.
        /// </summary>
        private static OksFctFrame ReadBack(byte[] data)
        {
            OksFctFrame frame = NewFrame(OksFctJob.OksFctSeg_ReadAppMem);
            frame.DataFromRead_AppData(data);
            return frame;
        }

        [Fact]
        public void FunctionsWrittenByTheWriteFrameAreReadBackByTheReadFrame()
        {
            // from, to and list are reused across the getters below, each call overwriting them.
            OksFctFrame frame = ReadBack(WrittenAppData(true));

            // Fail states are checked with Assert.Same, as shared instances, not by value.
            Assert.Same(SegDataFail.SegmentData_NoFail, SegDataFail.CurrentFail);
            Assert.True(frame.IsAvcCorrect());
            byte[] spc = null;
            frame.GetSecSysProtSpc(ref spc);
            Assert.Equal(new byte[] { 7, 8, 9 }, spc);
            DateTime from = DateTime.MinValue, to = DateTime.MinValue;
            frame.GetSecTwinTime(ref from, ref to);
            Assert.Equal(start, from);
            Assert.Equal(stop, to);
            byte[] pin = null;
            frame.GetParPinDef(ref pin);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, pin);
            LegicPrimeUid[] list = null;
            frame.GetMutDelete(ref from, ref list);
            Assert.Equal(new[] { "04030201", "08070605" }, Array.ConvertAll(list, u => u.PrimeId));
            LegicPrimeUid replace = null;
            frame.GetMutReplace(ref to, ref replace);
            Assert.True(replace.Is(new LegicPrimeUid(9, 9, 9, 9)));
            Assert.Equal(stop, to);
            BlackListMedium[] black = null;
            frame.GetMutBlackActL(ref from, ref black, ref list);
            Assert.True(black[0].Is(new LegicPrimeUid(4, 3, 2, 1)));
            Assert.Equal(stop, black[0].GetStopDate());
            Assert.True(list[0].Is(new LegicPrimeUid(6, 6, 6, 6)));
            frame.GetAuthVirtual(ref from, ref to, ref list);
            Assert.Equal(new[] { start, stop }, new[] { from, to });
            Assert.True(list[0].Is(new LegicPrimeUid(3, 3, 3, 3)));
            // AUTH_VISITOR stays unused because SetFunctions sets the virtual authorisation, not
            // the visitor one.
            Assert.False(frame.IsReadOksFctUsed(OksFctType.AUTH_VISITOR));
        }

        [Fact]
        public void MutationInsertListMustFitItsCountByte()
        {
            // 256 entries are one more than a count byte can hold, so SetMutInsert refuses the
            // list up front.
            LegicPrimeUid[] tooMany = Enumerable.Repeat(medium, 256).ToArray();
            Assert.Throws<ArgumentOutOfRangeException>(() => NewFrame(OksFctJob.OksFctSeg_WriteAppData).SetMutInsert(start, avc, tooMany));

            // the insert list's count byte (after the protection record, the header and 8 bytes)
            // turned from 2 into 3 through the XOR cipher: the list is cut short
            byte[] data = WrittenAppData(true, frame => frame.SetMutInsert(start, avc, new[] { medium, avc }));
            // Offset 25 is that count byte here because the lambda replaces SetFunctions, so the
            // insert record directly follows the protection record.
            data[TwinTimeRecord + 4 + 8] ^= 0x01;
            OksFctFrame read = ReadBack(data);
            Assert.Same(SegDataFail.SegmentData_OksFct_NotInterpretableData, SegDataFail.CurrentFail);
            DateTime valid = DateTime.MinValue;
            LegicPrimeUid reference = new LegicPrimeUid();
            LegicPrimeUid[] list = null;
            read.GetMutInsert(ref valid, ref reference, ref list);
            // A count that overruns the record yields an empty list, not the two entries that are
            // present.
            Assert.Empty(list);
        }

        [Fact]
        public void CorruptedTimeCrcIsReported()
        {
            byte[] data = WrittenAppData(true);
            // Flipping every bit of byte 25 leaves the record header alone, and the read reports
            // CrcFail.
            data[TwinTimeCrc] ^= 0xFF;
            ReadBack(data);
            Assert.Same(SegDataFail.SegmentData_OksFct_CrcFail, SegDataFail.CurrentFail);
        }

        [Fact]
        public void RecordLongerThanTheDataIsAMismatch()
        {
            byte[] data = WrittenAppData(true);
            // Overwrites header bytes 2 and 3 of the twin time record; the test expects the record
            // to reach past the data, which is reported as FctInfoAndFctDataMismatch rather than a
            // CRC failure.
            data[TwinTimeRecord + 2] = 0xFF;
            data[TwinTimeRecord + 3] = 0x7F;
            ReadBack(data);
            Assert.Same(SegDataFail.SegmentData_OksFct_FctInfoAndFctDataMismatch, SegDataFail.CurrentFail);
        }

        [Fact]
        public void FunctionsWithoutHashAreRefused()
        {
            // Missing hash bytes give HashMissing, a separate state from the wrong-hash failure
            // FctJobTests gets with another AVC.
            ReadBack(WrittenAppData(false));
            Assert.Same(SegDataFail.SegmentData_OksFct_HashMissing, SegDataFail.CurrentFail);
        }
    }
}
