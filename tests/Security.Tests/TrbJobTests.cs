/*
 * Tests that the segment manager runs each OksTrb job against a stubbed card holding one small
 * segment. Run fills a frame with numbered events and requires each job to succeed. The tests then
 * check either the raw segment bytes or the events read back in oldest-first order.
 */
using System;
using System.IO;
using System.Linq;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment;
using Symelor.Kem.KemSegment.SegmentManager;
using Symelor.Kem.KemSegment.Stubs;
using Xunit;

namespace Symelor.Kem.KemSegment.Tests
{
    public class TrbJobTests
    {
        private readonly LegicReaderStub reader = new LegicReaderStub();
        private readonly SegmentMgr manager;
        // app info (version 1, one pointer nibble), a pointer byte, four events of 8 bytes
        private readonly byte[] segment;

        public TrbJobTests()
        {
            manager = new SegmentMgr(reader);
            // The tests read and change this returned array directly and expect the manager's jobs
            // to act on the same bytes.
            segment = reader.AddCard(1, 2, 3, 4).AddSegment(new byte[] { 6, 0x65, 0x02 }, 2 + 1 + 32);
            // Sets the app info to organisation 1 and pointer length 1, the values
            // ReadAppInfoReadsThePointerLength expects back.
            segment[0] = 1;
            segment[1] = 1;
        }

        /// <summary>
        /// Event i gets serial 500 + i, dated 1 July 2026 plus i days at 09:00, so event 2 is
        /// serial 502 on 3 July; battery 1 and type 3 are fixed.
        /// </summary>
        private OksTrbFrame Run(OksTrbJob job, int events = 0)
        {
            OksTrbFrame frame = new OksTrbFrame();
            frame.SetJob(job);
            for (int i = 0; i < events; i++)
            {
                frame.SetEvent(i, new DateTime(2026, 7, 1 + i, 9, 0, 0), new SerialNumber((uint)(500 + i)), 1, 3);
            }
            Assert.Equal(MediumCommunicationFailure.NoFailure, manager.HandleJob(frame));
            return frame;
        }

        private static uint[] Chronological(OksTrbFrame frame)
        {
            return Enumerable.Range(0, frame.GetNumberOfUsedEvents()).Select(i =>
            {
                DateTime when = DateTime.MinValue;
                SerialNumber serial = null;
                int battery = 0, type = 0;
                frame.GetUsedEventsChron(i, ref when, ref serial, ref battery, ref type);
                // The date is derived back from the serial, so an event read with another event's
                // date fails here, e.g. serial 501 must come with 2 July.
                Assert.Equal((new DateTime(2026, 7, 1 + (int)serial.NumberInt32 - 500, 9, 0, 0), 1, 3), (when, battery, type));
                return serial.NumberInt32;
            }).ToArray();
        }

        [Fact]
        public void ReadAppInfoReadsThePointerLength()
        {
            OksTrbFrame frame = Run(OksTrbJob.OksTrbSeg_ReadAppInfo);
            Assert.Equal(1, frame.GetAppInfo_SegmentOrganisation());
            Assert.Equal(1, frame.GetAppInfo_PointerLength());
        }

        [Fact]
        public void WrittenEventsAndPointerFieldAreReadInChronologicalOrder()
        {
            // The file is deleted first, so the final check shows that none of these jobs created
            // it.
            File.Delete("OksTrb Read.txt");
            Run(OksTrbJob.OksTrbSeg_WriteAppData, 2);
            Run(OksTrbJob.OksTrbSeg_WritePointerField, 2);
            Assert.Equal(0x03, segment[2]);
            OksTrbFrame read = Run(OksTrbJob.OksTrbSeg_ReadAppMem);
            Run(OksTrbJob.OksTrbSeg_ReadAppInfo);
            Assert.Equal(new uint[] { 500, 501 }, Chronological(read));
            Assert.False(File.Exists("OksTrb Read.txt"));
        }

        [Fact]
        public void WritingAnEmptyLogLeavesTheCardAsItWas()
        {
            Run(OksTrbJob.OksTrbSeg_WriteAppData);
            Run(OksTrbJob.OksTrbSeg_WritePointerField);
            // With zero events, neither write changes the card.
            Assert.Equal(new byte[] { 1, 1 }, segment.Take(2));
            Assert.All(segment.Skip(2), b => Assert.Equal(0, b));
        }

        [Fact]
        public void AfterTheLogWrappedTheOldestEventComesFirst()
        {
            Run(OksTrbJob.OksTrbSeg_WriteAppData, 4);
            segment[2] = 0x0E; // slot 0 written twice: the reader's next slot is 1
            // Events 500 to 503 fill slots 0 to 3, and the next slot is 1. Slot 1 therefore holds
            // the oldest event, so the read starts at 501 and ends at 500.
            Assert.Equal(new uint[] { 501, 502, 503, 500 }, Chronological(Run(OksTrbJob.OksTrbSeg_ReadAppMem)));
        }

        [Fact]
        public void ResetPointerFieldAndResetAppDataClearTheirAreas()
        {
            Run(OksTrbJob.OksTrbSeg_WriteAppData, 4);
            Run(OksTrbJob.OksTrbSeg_WritePointerField, 4);
            Run(OksTrbJob.OksTrbSeg_ResetPointerField);
            Assert.Equal(0, segment[2]);
            Assert.Equal(0, Run(OksTrbJob.OksTrbSeg_ReadAppMem).GetNumberOfUsedEvents());
            // Resetting the pointer only hides the events; the first event byte is still written.
            Assert.NotEqual(0, segment[3]);

            // Unlike the pointer reset, this zeroes every byte after the two app info bytes,
            // pointer included.
            Run(OksTrbJob.OksTrbSeg_ResetAppData);
            Assert.Equal(new byte[] { 1, 1 }, segment.Take(2));
            Assert.All(segment.Skip(2), b => Assert.Equal(0, b));
        }
    }
}
