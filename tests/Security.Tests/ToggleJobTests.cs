/*
 * Exercises ToggleFrame jobs through SegmentMgr on a stub card with one 16-byte segment: app info
 * in bytes 0 and 1, two four-byte locker numbers, five bytes of maintenance info and one auxiliary
 * byte. Tests write all fields with WriteAll and run one job. They then check the fields through a
 * new ReadAppMem frame or directly in the segment array, which shows which fields each job leaves
 * alone. The last test looks up toggle, OksTrb and OksFct jobs by name and order value.
 */
using System;
using System.Linq;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentData.OksTrbSegment;
using Symelor.Kem.KemSegment.SegmentData.ToggleSegment;
using Symelor.Kem.KemSegment.SegmentManager;
using Symelor.Kem.KemSegment.Stubs;
using Xunit;

namespace Symelor.Kem.KemSegment.Tests
{
    public class ToggleJobTests
    {
        private readonly LegicReaderStub reader = new LegicReaderStub();
        private readonly SegmentMgr manager;
        // app info (version 1, two locker numbers, maintenance info, auxiliary function), 8 + 5 + 1 data bytes
        private readonly byte[] segment;
        /// <summary>
        /// Offsets into the segment array: the numbers start after the 2 app info bytes,
        /// maintenance at 2 + 2 × 4 = 10, the auxiliary byte at 10 + 5 = 15.
        /// </summary>
        private const int Numbers = 2, Maintenance = 10, Auxiliary = 15;

        public ToggleJobTests()
        {
            manager = new SegmentMgr(reader);
            segment = reader.AddCard(1, 2, 3, 4).AddSegment(new byte[] { 6, 101, 10 }, 2 + 8 + 5 + 1);
            segment[0] = 1;
            // 0x18 | 2 = 0x1A: the low bits give two locker numbers, and 0x18 turns on maintenance
            // info and the auxiliary function; WriteNewAppInfo with 0x08 | 1 shows that dropping
            // 0x10 drops the auxiliary function.
            segment[1] = 0x18 | 2;
        }

        /// <summary>
        /// Every job must succeed; the frame comes back so the caller can use its getters.
        /// </summary>
        private ToggleFrame Run(ToggleJob job, Action<ToggleFrame> set = null)
        {
            ToggleFrame frame = new ToggleFrame();
            frame.SetJob(job);
            set?.Invoke(frame);
            Assert.Equal(MediumCommunicationFailure.NoFailure, manager.HandleJob(frame));
            return frame;
        }

        private ToggleFrame WriteAll()
        {
            return Run(ToggleJob.ToggleSeg_WriteAppData, frame =>
            {
                frame.SetAppData_LockerNumbers(new uint[] { 1001, 1002 });
                frame.SetAppData_MaintenanceInfo(77, 0x40);
                // 0x85 reads back as counter 5 with potential maintenance set: 0x80 is the flag
                // and the low bits are the counter.
                frame.SetAppData_AuxiliaryFunction(0x85);
            });
        }

        private (int, bool) Aux()
        {
            int counter = 0;
            bool potentialMaint = false;
            // A fresh ReadAppMem frame on each call, so the result shows what is on the card now.
            Run(ToggleJob.ToggleSeg_ReadAppMem).GetAppData_AuxiliaryFct(ref counter, ref potentialMaint);
            return (counter, potentialMaint);
        }

        [Fact]
        public void ReadAppInfoReadsTheLayout()
        {
            ToggleFrame frame = Run(ToggleJob.ToggleSeg_ReadAppInfo);
            Assert.Equal(2, frame.GetAppInfo_NumberOfLockerNumers());
            Assert.True(frame.GetAppInfo_HasMaintenanceInfo() && frame.GetAppInfo_HasAuxiliaryFunction());
        }

        [Fact]
        public void WriteAppDataIsReadBackByReadAppMem()
        {
            WriteAll();
            ToggleFrame frame = Run(ToggleJob.ToggleSeg_ReadAppMem);
            Assert.Equal(new uint[] { 1001, 1002 }, frame.GetAppData_LockerNumbers());
            uint number = 0;
            byte info = 0;
            frame.GetAppData_MaintenanceInfo(ref number, ref info);
            // 77 and 0x40 come back as written; 77 is also the byte at offset 10, the low byte of
            // the maintenance number.
            Assert.Equal((77u, (byte)0x40), (number, info));
            Assert.Equal((5, true), Aux());
        }

        [Fact]
        public void ResetAppDataClearsAllFields()
        {
            WriteAll();
            Run(ToggleJob.ToggleSeg_ResetAppData);
            // reset numbers are the invalid number 0xFFFFFFFF
            Assert.Equal(new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 0, 0 }, segment.Skip(2));
        }

        [Fact]
        public void LockerNumbersFromTextAreWrittenAndReset()
        {
            WriteAll();
            // Locker numbers given as text; the maintenance byte still reading 77 shows this job
            // leaves that field alone.
            Run(ToggleJob.ToggleSeg_WriteLockerNumb, frame => frame.SetAppDataLockerNumbers(new[] { "4711", "815" }));
            Assert.Equal(new[] { "4711", "815" }, Run(ToggleJob.ToggleSeg_ReadAppMem).GetAppDataLockerNumbers());
            Assert.Equal(77, segment[Maintenance]);

            Run(ToggleJob.ToggleSeg_ResetLockerNumb);
            // After the reset to the invalid number, the text getter returns no numbers at all.
            Assert.Empty(Run(ToggleJob.ToggleSeg_ReadAppMem).GetAppDataLockerNumbers());
            Assert.Equal(77, segment[Maintenance]);
        }

        [Fact]
        public void MaintenanceInfoIsWrittenAndReset()
        {
            WriteAll();
            Run(ToggleJob.ToggleSeg_WriteMaintenanceInfo, frame => frame.SetAppDataMaintenanceInfo("99", true, true));
            string number = null;
            bool batteryLow = false, clockLost = false;
            Run(ToggleJob.ToggleSeg_ReadAppMem).GetAppDataMaintenanceInfo(ref number, ref batteryLow, ref clockLost);
            Assert.Equal(("99", true, true), (number, batteryLow, clockLost));

            Run(ToggleJob.ToggleSeg_ResetMaintenanceInfo);
            // The maintenance number goes back to 0xFFFFFFFF and the info byte to 0; the auxiliary
            // byte and the first locker number, read with BitConverter, stay as written.
            Assert.Equal(new byte[] { 255, 255, 255, 255, 0 }, segment.Skip(Maintenance).Take(5));
            Assert.Equal(0x85, segment[Auxiliary]);
            Assert.Equal(1001, BitConverter.ToInt32(segment, Numbers));
        }

        [Fact]
        public void AuxiliaryFunctionIsWrittenAndReset()
        {
            WriteAll();
            Run(ToggleJob.ToggleSeg_WriteAuxiliaryFct, frame => frame.SetAppData_AuxiliaryFunction(0x03));
            // 0x03 has no 0x80 bit, so the counter is 3 and potential maintenance is off.
            Assert.Equal((3, false), Aux());
            Run(ToggleJob.ToggleSeg_ResetAuxiliaryFct);
            Assert.Equal(0, segment[Auxiliary]);
            Assert.Equal(77, segment[Maintenance]);
        }

        [Fact]
        public void SetPotentialMaintAndSetOverwriteCountKeepTheOtherFieldAsRead()
        {
            WriteAll();
            // Each of these jobs changes one part of the auxiliary byte: clearing the flag keeps
            // counter 5, and setting counter 2 keeps the flag cleared.
            Run(ToggleJob.ToggleSeg_SetPotentialMaint, frame => frame.SetAppData_AuxiliaryFunction_PotMaint(false));
            Assert.Equal((5, false), Aux());
            Run(ToggleJob.ToggleSeg_SetOverwriteCount, frame => frame.SetAppData_AuxiliaryFunction_Counter(2));
            Assert.Equal((2, false), Aux());
        }

        [Fact]
        public void WriteNewAppInfoChangesTheLayout()
        {
            // One locker number and only bit 0x08, so ReadAppInfo then reports one number and no
            // auxiliary function.
            Run(ToggleJob.ToggleSeg_WriteNewAppInfo, frame => frame.SetAppData_NewAppInfo(1, 0x08 | 1));
            ToggleFrame read = Run(ToggleJob.ToggleSeg_ReadAppInfo);
            Assert.Equal(1, read.GetAppInfo_NumberOfLockerNumers());
            Assert.False(read.GetAppInfo_HasAuxiliaryFunction());
        }

        [Fact]
        public void JobsAreFoundByTheirNameOrOrderValue()
        {
            // Order values run below Length, so Length itself finds no job.
            Assert.True(ToggleJob.GetJobToOrderValue(ToggleJob.Length) == null);
            // The != null half keeps the check from passing when both sides are null.
            Assert.True(ToggleJob.GetJobToOrderValue(1) == ToggleJob.ToggleSeg_ReadAppMem && ToggleJob.ToggleSeg_ReadAppMem != null);
            Assert.Same(ToggleJob.ToggleSeg_WriteNewAppInfo, ToggleJob.GetJobToName("Write a new Application Information"));
            Assert.Same(OksTrbJob.OksTrbSeg_WritePointerField, OksTrbJob.GetJobToName("Write new Pointer Field"));
            Assert.Same(OksFctJob.OksFctSeg_RemoveFct, OksFctJob.GetJobToName("Remove a Function"));
            // Names must match exactly: a trailing space finds nothing, as does a name that
            // belongs to another job type.
            Assert.Null(ToggleJob.GetJobToName("Remove a Function "));
            Assert.Null(OksTrbJob.GetJobToName("unknown"));
            // A null name gives null rather than an exception.
            Assert.Null(OksFctJob.GetJobToName(null));
        }
    }
}
