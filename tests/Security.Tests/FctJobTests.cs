/*
 * Runs OksFct jobs end to end: a SegmentMgr drives a stub reader holding one card whose FctStamp
 * segment has 2 app info bytes and 250 data bytes, the first byte set to 1. xUnit builds a new
 * instance per test, so every test starts with fresh card contents. Most tests first put twin
 * time, a visitor authorisation and an SPC on the card with an AddNewFctTo job. They then run the
 * job under test and read the card back with a separate ReadAppMem frame, checking which fields
 * the job replaced and which it kept. HookedReader lets other tests step in before each reader
 * command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentManager;
using Symelor.Kem.KemSegment.Stubs;
using Xunit;

namespace Symelor.Kem.KemSegment.Tests
{
    /// <summary>The stand-in reader with a hook that runs before each command it answers.</summary>
    public class HookedReader : LegicReaderStub
    {
        /// <summary>
        /// Defaults to a no-op so SendCommand can call it without a null check; ManagerTests
        /// replaces it to take the card out of the field or to cancel.
        /// </summary>
        public Action<byte[]> BeforeCommand = command => { };

        public override byte[] SendCommand(byte[] command)
        {
            // The hook runs before the stub answers, so a change it makes to the card, such as
            // InField, already applies to this very command.
            BeforeCommand(command);
            return base.SendCommand(command);
        }
    }

    public class FctJobTests
    {
        /// <summary>
        /// Stamp of the segment the stub cards carry, shared with ManagerTests; the ReadAppInfo
        /// test passes its first byte apart from the rest to SetNewSearchString, and the ASCII test
        /// subtracts its length from card addresses.
        /// </summary>
        internal static readonly byte[] FctStamp = { 6, 0x65, 0x01 };
        private static readonly LegicPrimeUid Avc = new LegicPrimeUid(0xA1, 0xB2, 0xC3, 0xD4);
        private static readonly DateTime T1 = new DateTime(2026, 1, 2, 3, 4, 0), T2 = new DateTime(2026, 5, 6, 7, 8, 0);
        private static readonly DateTime T3 = new DateTime(2027, 1, 1, 0, 0, 0), T4 = new DateTime(2027, 2, 2, 2, 2, 0);
        private static readonly LegicPrimeUid[] ListA = { new LegicPrimeUid(1, 1, 1, 1) }, ListB = { new LegicPrimeUid(2, 2, 2, 2), new LegicPrimeUid(3, 3, 3, 3) };

        /// <summary>
        /// Each test gets its own reader, card and manager, since xUnit builds the class once per
        /// test.
        /// </summary>
        private readonly HookedReader reader = new HookedReader();
        private readonly SegmentMgr manager;
        private readonly StubCard card;
        private readonly byte[] segment;

        public FctJobTests()
        {
            manager = new SegmentMgr(reader);
            card = reader.AddCard(0x11, 0x22, 0x33, 0x44);
            // 2 + 250: two app info bytes followed by the 250 bytes that ReadAppInfo reports as
            // ApplicationDataLength.
            segment = card.AddSegment(FctStamp, 2 + 250);
            // First app info byte 1 reads back as segment organisation 1; the reuse test sets it
            // to 2 to make ReadAppMem fail.
            segment[0] = 1;
        }

        /// <summary>
        /// The AVC defaults to the one every writing test uses, so later reads match unless a test
        /// passes another.
        /// </summary>
        private OksFctFrame Frame(OksFctJob job, LegicPrimeUid avc = null)
        {
            OksFctFrame frame = new OksFctFrame();
            frame.SetAvc(avc ?? Avc);
            frame.SetJob(job);
            return frame;
        }

        private MediumCommunicationFailure Run(OksFctFrame frame)
        {
            // Returns the manager's failure code instead of asserting, so tests can also expect
            // failures.
            return manager.HandleJob(frame);
        }

        /// <summary>Writes twin time T1..T2, a visitor authorisation T1..T2 for list A and the SPC 7 8 9.</summary>
        private OksFctFrame WriteFunctions(OksFctJob job)
        {
            OksFctFrame frame = Frame(job);
            frame.SetSecSysProtSpc(new byte[] { 7, 8, 9 });
            frame.SetSecTwinTime(T1, T2);
            frame.SetAuthVisitor(T1, T2, ListA);
            // Asserting here gives the later jobs a known card content to build on.
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));
            return frame;
        }

        private OksFctFrame ReadAppMem()
        {
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_ReadAppMem);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));
            return frame;
        }

        private static (DateTime, DateTime, string) Visitor(OksFctFrame frame)
        {
            DateTime start = DateTime.MinValue, stop = DateTime.MinValue;
            LegicPrimeUid[] list = null;
            frame.GetAuthVisitor(ref start, ref stop, ref list);
            // PrimeIds joined by spaces, e.g. ListB gives 02020202 03030303, so a whole list
            // compares as one string.
            return (start, stop, string.Join(" ", list.Select(u => u.PrimeId)));
        }

        private static (DateTime, DateTime) TwinTime(OksFctFrame frame)
        {
            DateTime start = DateTime.MinValue, stop = DateTime.MinValue;
            frame.GetSecTwinTime(ref start, ref stop);
            return (start, stop);
        }

        [Fact]
        public void AddNewFctToWritesFunctionsThatReadAppMemReadsBack()
        {
            // Deleted first so that only this run could have created the file the final
            // File.Exists check looks for.
            File.Delete("OksFct Read encrypted.txt");
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            // A second AddNewFctTo carrying only the twin duration; the read below still finds the
            // first job's twin time and visitor, so the job adds to the functions on the card
            // instead of replacing them.
            OksFctFrame added = Frame(OksFctJob.OksFctSeg_AddNewFctTo);
            added.SetParTwinDure(TimeSpan.FromMinutes(90));
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(added));

            OksFctFrame frame = ReadAppMem();
            Assert.Equal((T1, T2), TwinTime(frame));
            Assert.Equal((T1, T2, "01010101"), Visitor(frame));
            TimeSpan dure = TimeSpan.Zero;
            frame.GetParTwinDure(ref dure);
            Assert.Equal(TimeSpan.FromMinutes(90), dure);
            // The read frame takes its current medium from the card that answered, UID 11 22 33
            // 44.
            Assert.Equal(new LegicPrimeUid(0x11, 0x22, 0x33, 0x44).PrimeId, frame.CurrentMedium.PrimeId);
            // The ReadAppMem job must leave no file of this name behind.
            Assert.False(File.Exists("OksFct Read encrypted.txt"));
        }

        [Fact]
        public void ReadAppInfoReadsTheStructureAndLength()
        {
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_ReadAppInfo);
            frame.SetNewSearchString(FctStamp[0], FctStamp.Skip(1).ToArray());
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));
            Assert.Equal(1, frame.GetAppInfo_SegmentOrganisation());
            // 250 is the 2 + 250 segment less its two app info bytes.
            Assert.Equal(250, frame.ApplicationDataLength);
        }

        [Fact]
        public void AnOffsetAndANewSearchStringPutTheAppInfoThatFarBehindTheSearchString()
        {
            byte[] stamp = { 6, 0x65, 0x01, 0x07 };
            // Takes the default card out of the field so only the new card answers.
            card.InField = false;
            // A segment with a four-byte stamp and four bytes: with offset 2 the app info comes
            // from bytes 2 and 3 (1 and 0x42), not from the zero bytes 0 and 1.
            byte[] shifted = reader.AddCard(5, 5, 5, 5).AddSegment(stamp, 2 + 2);
            shifted[2] = 1;
            shifted[3] = 0x42;
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_ReadAppInfo);
            frame.SetOffsetAppMemory(2);
            frame.SetNewSearchString(stamp[0], stamp.Skip(1).ToArray());
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));
            Assert.Equal((1, 0x42), (frame.GetAppInfo_SegmentOrganisation(), frame.GetAppInfo_ApplicationMemoryStructure()));
        }

        [Fact]
        public void WriteAppDataReplacesTheFunctionsOnTheCard()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_WriteAppData);
            // Only a visitor authorisation is set, so after the write the card holds just that,
            // and the twin time written before is gone.
            frame.SetAuthVisitor(T3, T4, ListB);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));

            frame = ReadAppMem();
            Assert.Equal((T3, T4, "02020202 03030303"), Visitor(frame));
            Assert.False(frame.IsReadOksFctUsed(OksFctType.SECURITY_TWIN_TIME));
        }

        [Fact]
        public void ResetAppDataClearsTheApplicationData()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(Frame(OksFctJob.OksFctSeg_ResetAppData)));
            // The two app info bytes survive the reset (1 and the untouched 0), while all 250 data
            // bytes become zero.
            Assert.Equal(new byte[] { 1, 0 }, segment.Take(2));
            Assert.All(segment.Skip(2), b => Assert.Equal(0, b));
        }

        [Fact]
        public void SaveUserDefFieldsKeepsTheAuthorisationTimesOfTheCard()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_SaveUserDefFields);
            // SaveUserDefFields takes the list from this frame but keeps the card's start and
            // stop, so T3 and T4 never reach the card.
            frame.SetAuthVisitor(T3, T4, ListB);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));

            Assert.Equal((T1, T2, "02020202 03030303"), Visitor(ReadAppMem()));
        }

        [Fact]
        public void RemoveFctDropsTheMarkedFunction()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_RemoveFct);
            // Marks only the twin time for removal; the visitor authorisation must come through
            // untouched.
            frame.SetOksFctToDelete(OksFctType.SECURITY_TWIN_TIME);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));

            frame = ReadAppMem();
            Assert.False(frame.IsReadOksFctUsed(OksFctType.SECURITY_TWIN_TIME));
            Assert.Equal((T1, T2, "01010101"), Visitor(frame));
        }

        [Fact]
        public void SaveTwinTimeAndPinKeepsTheTwinTimeOfTheCard()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_SaveTwinTimeAndPin);
            // Twin time T3..T4 is set but not used: the job keeps the card's T1..T2 while still
            // writing the new visitor data.
            frame.SetSecTwinTime(T3, T4);
            frame.SetAuthVisitor(T3, T4, ListB);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));

            frame = ReadAppMem();
            Assert.Equal((T1, T2), TwinTime(frame));
            Assert.Equal((T3, T4, "02020202 03030303"), Visitor(frame));
        }

        [Fact]
        public void WriteSecSysProtChangesOnlyTheSpc()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_WriteSecSysProt);
            // Only the SPC changes; the twin time read afterwards shows the other functions stay.
            frame.SetSecSysProtSpc(new byte[] { 1, 2, 3 });
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));

            frame = Frame(OksFctJob.OksFctSeg_ReadSecSysProt);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));
            byte[] spc = null;
            frame.GetSecSysProtSpc(ref spc);
            Assert.Equal(new byte[] { 1, 2, 3 }, spc);
            Assert.Equal((T1, T2), TwinTime(ReadAppMem()));
        }

        [Fact]
        public void EachFrameKeepsItsOwnFunctions()
        {
            OksFctFrame write = Frame(OksFctJob.OksFctSeg_AddNewFctTo);
            write.SetSecSysProtSpc(new byte[] { 7, 8, 9 });
            write.SetParPinDef(new byte[] { 1, 2, 3, 4 });
            // A ReadAppMem job run between setting and running the write frame must not disturb
            // the values the write frame holds.
            ReadAppMem();
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(write));

            OksFctFrame read = ReadAppMem();
            // A second card with a smaller segment is read afterwards; read must still return the
            // first card's values, showing a later read does not touch an earlier frame.
            card.InField = false;
            reader.AddCard(5, 5, 5, 5).AddSegment(FctStamp, 2 + 20)[0] = 1;
            ReadAppMem();
            byte[] spc = null, pin = null;
            read.GetSecSysProtSpc(ref spc);
            read.GetParPinDef(ref pin);
            // Concatenated, SPC 7 8 9 and PIN 1 2 3 4 give 7 8 9 1 2 3 4.
            Assert.Equal(new byte[] { 7, 8, 9, 1, 2, 3, 4 }, spc.Concat(pin));
        }

        [Fact]
        public void AFrameReusedAfterADataFailureReadsAGoodCard()
        {
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_ReadAppMem);
            // Segment organisation 2 makes the read fail as UndefinedFailure; after restoring 1,
            // rerunning the same frame must succeed, so the failure does not stick to the frame.
            segment[0] = 2;
            Assert.Equal(MediumCommunicationFailure.UndefinedFailure, Run(frame));
            segment[0] = 1;
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));
        }

        [Fact]
        public void FunctionsTooLongForTheSegmentAreSegmentUndercharged()
        {
            card.InField = false;
            // A card with only 20 data bytes, too few for the twin time function, which the
            // manager reports as SegmentUndercharged.
            reader.AddCard(5, 5, 5, 5).AddSegment(FctStamp, 2 + 20)[0] = 1;
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_AddNewFctTo);
            frame.SetSecTwinTime(T1, T2);
            Assert.Equal(MediumCommunicationFailure.SegmentUndercharged, Run(frame));
        }

        [Fact]
        public void ReadingWithAnotherAvcIsAWrongAvc()
        {
            WriteFunctions(OksFctJob.OksFctSeg_AddNewFctTo);
            // A read with another AVC is reported as SegmentFunctionWrongAvc, and FailInformation
            // names the hash failure behind it.
            Assert.Equal(MediumCommunicationFailure.SegmentFunctionWrongAvc, Run(Frame(OksFctJob.OksFctSeg_ReadAppMem, new LegicPrimeUid(9, 9, 9, 9))));
            Assert.Contains("SegmentManager_DataFail_OksFct_HashWrong", manager.FailInformation[0]);
        }

        [Fact]
        public void AsciiLinesWriteWhatTheJobWroteOntoTheRequiredMedium()
        {
            OksFctFrame frame = Frame(OksFctJob.OksFctSeg_AddNewFctTo);
            // The required medium is the card in the field; its UID 11 22 33 44 heads the lines as
            // CTXP 44332211, in reversed byte order.
            frame.SetRequiredMediumUid(new LegicPrimeUid(0x11, 0x22, 0x33, 0x44));
            frame.SetSecTwinTime(T1, T2);
            Assert.Equal(MediumCommunicationFailure.NoFailure, Run(frame));

            List<string> lines = manager.GetAsciFile(frame);
            Assert.Equal("CTXP 44332211", lines[0]);
            Assert.Equal("WRD 0009 00000000", lines[1]);
            // Each remaining line holds a command, a hex card address and hex data; subtracting
            // the stamp length maps the address to an index in the segment array, and the data
            // must equal the bytes there in the upper-case hex that Convert.ToHexString writes.
            foreach (string line in lines.Skip(2))
            {
                string[] parts = line.Split(' ');
                int address = Convert.ToInt32(parts[1], 16) - FctStamp.Length;
                Assert.Equal(parts[2], Convert.ToHexString(segment, address, parts[2].Length / 2));
            }
            // Four lines: the medium line, the fixed WRD line and two data lines.
            Assert.Equal(4, lines.Count);
        }
    }
}
