/*
 * Checks that an OksTrbFrame decodes an event log read back from bytes: a pointer field byte
 * followed by four eight-byte event slots made by a write frame's SetEvent. The pointer field
 * marks which slots are used. GetUsedEventsChron lists the used events oldest first, and once the
 * log has wrapped the slot at the pointer is the oldest.
 */
using System;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment;
using Xunit;

namespace Symelor.Kem.KemSegment.Tests
{
    public class TrbFrameTests
    {
        /// <summary>A log of four slots (one pointer nibble) holding the events set at slots 0 to 3.</summary>
        private static OksTrbFrame ReadLog(byte pointerField)
        {
            OksTrbFrame writer = new OksTrbFrame();
            for (int i = 0; i < 4; i++)
            {
                // Slot i holds day 1 + i, serial 100 + i, battery i % 2 and type i + 1, so each
                // slot can be told apart on read.
                writer.SetEvent(i, new DateTime(2026, 5, 1 + i, 12, 30, 0), new SerialNumber((uint)(100 + i)), i % 2, i + 1);
            }
            // 33 bytes: the pointer field byte, then the four eight-byte slots copied from
            // AppDataToWrite at offset 1.
            byte[] data = new byte[1 + 4 * 8];
            data[0] = pointerField;
            writer.AppDataToWrite.CopyTo(data, 1);

            OksTrbFrame frame = new OksTrbFrame();
            frame.DataFromRead_AppInfo(new byte[] { 1, 1 });
            frame.DataFromRead_AppData(data);
            Assert.Same(SegDataFail.SegmentData_NoFail, SegDataFail.CurrentFail);
            return frame;
        }

        private static (DateTime, uint, int, int) Chron(OksTrbFrame frame, int index)
        {
            DateTime when = DateTime.MinValue;
            SerialNumber serial = null;
            int battery = 0, type = 0;
            frame.GetUsedEventsChron(index, ref when, ref serial, ref battery, ref type);
            return (when, serial.NumberInt32, battery, type);
        }

        [Fact]
        public void AResetWriteFrameWritesOnlyTheEventsSetAfterIt()
        {
            OksTrbFrame frame = new OksTrbFrame();
            frame.SetEvent(1, new DateTime(2026, 5, 1), new SerialNumber(100), 1, 1);
            frame.ResetWriteFrame();
            frame.SetEvent(0, new DateTime(2026, 5, 2), new SerialNumber(101), 1, 1);
            // Only the event set after ResetWriteFrame is written: eight bytes.
            Assert.Equal(8, frame.AppDataToWrite.Length);
        }

        [Fact]
        public void EventsAndPointerFieldReadBackBeforeTheWrap()
        {
            OksTrbFrame frame = ReadLog(0x03);
            Assert.Equal(4, frame.GetNumberOfEvents());
            // 0x03 sets the bits for slots 0 and 1, so two of the four slots are used, read in
            // slot order.
            Assert.Equal(2, frame.GetNumberOfUsedEvents());
            Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { frame.IsEventUsed(0), frame.IsEventUsed(1), frame.IsEventUsed(2), frame.IsEventUsed(3) });
            Assert.Equal((new DateTime(2026, 5, 1, 12, 30, 0), 100u, 0, 1), Chron(frame, 0));
            Assert.Equal((new DateTime(2026, 5, 2, 12, 30, 0), 101u, 1, 2), Chron(frame, 1));
        }

        [Fact]
        public void AfterTheWrapTheSlotAtThePointerIsTheOldest()
        {
            // slots 0 and 1 written a second time: their bits toggled back to zero
            OksTrbFrame frame = ReadLog(0x0C);
            // 0x0C sets slots 2 and 3 with 0 and 1 cleared, so all four are used; the oldest is
            // slot 2 (serial 102) and the newest is slot 1 (serial 101).
            Assert.Equal(4, frame.GetNumberOfUsedEvents());
            Assert.Equal(102u, Chron(frame, 0).Item2);
            Assert.Equal(101u, Chron(frame, 3).Item2);
        }
    }
}
