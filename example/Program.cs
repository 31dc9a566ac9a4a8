using System;
using System.Collections.Generic;
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentManager;
using Symelor.Kem.KemSegment.Stubs;

// A stand-in reader with one card that holds a function segment (app info version 1).
LegicReaderStub reader = new LegicReaderStub();
LegicPrimeUid uid = new LegicPrimeUid(0x11, 0x22, 0x33, 0x44);
// AddSegment returns the segment's data array, so the assignment writes its first byte in place.
reader.AddCard(uid.GetUidAsArray()).AddSegment(new byte[] { 6, 0x65, 0x01 }, 2 + 120)[0] = 1;
SegmentMgr manager = new SegmentMgr(reader);
LegicPrimeUid avc = new LegicPrimeUid(0xA1, 0xB2, 0xC3, 0xD4);

// Write functions onto the card.
OksFctFrame write = new OksFctFrame();
write.SetJob(OksFctJob.OksFctSeg_AddNewFctTo);
write.SetRequiredMediumUid(uid);
write.SetAvc(avc);
write.SetSecSysProtSpc(new byte[] { 7, 8, 9 });
write.SetSecTwinTime(new DateTime(2026, 12, 14, 8, 0, 0), new DateTime(2026, 12, 14, 18, 0, 0));
write.SetAuthVisitor(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), new[] { new LegicPrimeUid(1, 2, 3, 4) });
Console.WriteLine("AddNewFctTo: " + manager.HandleJob(write));
// Takes the same frame that was just written, so the lines cover the functions set above.
List<string> asciiLines = manager.GetAsciFile(write);

// Read them back.
OksFctFrame read = new OksFctFrame();
read.SetJob(OksFctJob.OksFctSeg_ReadAppMem);
read.SetAvc(avc);
// The concatenation is evaluated left to right, so HandleJob has already run when CurrentMedium is
// read.
Console.WriteLine("ReadAppMem:  " + manager.HandleJob(read) + " on medium " + read.CurrentMedium.PrimeId);
DateTime start = DateTime.MinValue, stop = DateTime.MinValue;
read.GetSecTwinTime(ref start, ref stop);
Console.WriteLine("Twin time:   " + start + " - " + stop);
LegicPrimeUid[] actuators = null;
read.GetAuthVisitor(ref start, ref stop, ref actuators);
// Indexing [0] assumes the read brought back at least one actuator.
Console.WriteLine("Visitor:     " + start + " - " + stop + ", actuator " + actuators[0].PrimeId);

Console.WriteLine("ASCII command lines:");
foreach (string line in asciiLines)
{
    Console.WriteLine("  " + line);
}
