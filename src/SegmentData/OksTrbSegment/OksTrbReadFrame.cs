/*
 * Parses a traceback read-out in two steps: SetApplicationInfo takes the info block, storing byte
 * 0 as the memory version and byte 1 as the pointer nibble count, and SetApplicationData then
 * splits the data block into a pointer field followed by fixed-size event records. The events are
 * kept in a ring-buffer array, and the pointer field decides which slot holds the oldest entry, so
 * callers can read events either by raw slot or in chronological order. Errors are not thrown but
 * written to SegDataFail.CurrentFail, leaving the parsed state partly or wholly empty.
 */
namespace Symelor.Kem.KemSegment.SegmentData.OksTrbSegment
{
    using System;
    using OksTrb;

    internal class OksTrbReadFrame
    {
        /// <summary>
        /// Owning frame, consulted only for the expected info block length.
        /// </summary>
        private OksTrbFrame trbFrame;
        /// <summary>
        /// This frame's own parsed events and pointer field.
        /// </summary>
        private OksTraceback[] oksTrbAr;
        /// <summary>
        /// Null until ResetReadFrame runs, so SetApplicationInfo has to be called before
        /// SetApplicationData or any getter.
        /// </summary>
        private TrbPtrField ptrField;
        private OksTraceback tempOksTrb;
        /// <summary>
        /// Ring-buffer slot of the earliest event, set only at the end of a successful
        /// SetApplicationData.
        /// </summary>
        private int indexOfOldestEvent;

        //8 bit (0..255) frame version of the application specific data memory organization.
        private byte appMemVersion;

        //8 bit (0..255) describing the number of events which could be logged depending on
        //available memory of the application.
        private byte appMemStructure;

        internal OksTrbReadFrame(OksTrbFrame bFrame)
        {
            trbFrame = bFrame;
        }

        /// <summary>
        /// Clears state so that a failed parse of a new block never leaves events from the previous
        /// block visible.
        /// </summary>
        internal void ResetReadFrame()
        {
            oksTrbAr = null;
            ptrField = new TrbPtrField();
            appMemVersion = 0;
            appMemStructure = 0;
        }

        internal int GetNbOfEvents()
        {
            return ptrField.GetNbOfEvents;
        }

        internal int GetNumberOfUsedEvents()
        {
            return ptrField.GetNbOfUsedEvents;
        }

        internal int IsEventUsed(int index)
        {
            return ptrField.IsEventUsed(index);
        }

        /// <summary>
        /// Reads by physical slot, ignoring ring order; oksTrbAr must have been filled by a
        /// successful SetApplicationData.
        /// </summary>
        internal void GetEvent(int index, ref DateTime dateTime, ref SerialNumber actuatorSerial,
                               ref int batteryOk, ref int eventType)
        {
            ((TrbEvent) oksTrbAr[index]).Get(ref dateTime, ref actuatorSerial, ref batteryOk, ref eventType);
        }

        internal void GetUsedEventsChron(int chronIndex, ref DateTime dateTime, ref SerialNumber actuatorSerial,
                                         ref int batteryOk, ref int eventType)
        {
            // Rotates the chronological index onto the ring: with 8 slots and the oldest at slot
            // 5, chronIndex 0 maps to slot 5 and chronIndex 3 wraps to (3+5)%8 = 0.
            int index = (chronIndex + indexOfOldestEvent)%(oksTrbAr.Length);
            ((TrbEvent) oksTrbAr[index]).Get(ref dateTime, ref actuatorSerial, ref batteryOk, ref eventType);
        }

        internal void SetApplicationData(byte[] dataAr)
        {
            if (dataAr == null)
            {
                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksTrb_DataNullOrSimilar;
            }
            else
            {
                int index = 0;
                // Nibble count taken from the info block's second byte; it sizes the pointer field
                // and, through it, the number of events.
                ptrField.NbOfPtrNibble = (byte) PointerNibbles;
                // A zero count makes parsing stop quietly without setting a failure, so oksTrbAr
                // stays null.
                if (ptrField.NbOfPtrNibble == 0)
                {
                    return;
                }
                if (index <= dataAr.Length)
                {
                    // Pointer bytes come first in the block; a block shorter than them is rejected
                    // before any copy.
                    if (dataAr.Length < (index + ptrField.GetNbOfPtrByte))
                    {
                        SegDataFail.CurrentFail = SegDataFail.SegmentData_OksTrb_TrbPointerAndInfoMismatch;
                    }
                    else
                    {
                        byte[] arTemp = new byte[ptrField.GetNbOfPtrByte];
                        for (int i = 0; i < arTemp.Length; i++)
                        {
                            arTemp[i] = dataAr[index + i];
                        }

                        ptrField.SetPtrField(arTemp);
                        // Events start directly after the pointer bytes.
                        index += ptrField.GetNbOfPtrByte;

                        #region read events

                        // The size check assumes LengthEvent bytes per event; the copy loop below
                        // reads GetEventLength() bytes each, so the two must agree or the loop can
                        // run past the data.
                        if (dataAr.Length < (index + (ptrField.GetNbOfEvents*TrbEvent.LengthEvent)))
                        {
                            SegDataFail.CurrentFail = SegDataFail.SegmentData_OksTrb_EventAndInfoMismatch;
                        }
                        else
                        {
                            oksTrbAr = new OksTraceback[ptrField.GetNbOfEvents];
                            for (int i = 0; i < oksTrbAr.Length; i++)
                            {
                                // Each slot gets its own TrbEvent, built from the next consecutive
                                // slice of the block.
                                tempOksTrb = new TrbEvent();
                                arTemp = new byte[tempOksTrb.GetEventLength()];
                                for (int j = 0; j < arTemp.Length; j++)
                                {
                                    arTemp[j] = dataAr[index + j];
                                }

                                tempOksTrb.SetEventBytes(arTemp);
                                oksTrbAr[i] = tempOksTrb;
                                index += arTemp.Length;
                            }

                            // While the ring is not yet full, events fill from slot 0, so the
                            // oldest is there; once every slot is used, the slot at the pointer
                            // offset is taken as the oldest.
                            if (ptrField.GetNbOfUsedEvents < ptrField.GetNbOfEvents)
                            {
                                indexOfOldestEvent = 0;
                            }
                            else
                            {
                                indexOfOldestEvent = ptrField.OffsetOfActualPointerPosition;
                            }
                        }

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Must run first for each read: it resets state and supplies the nibble count that
        /// SetApplicationData depends on.
        /// </summary>
        internal void SetApplicationInfo(byte[] dataAr)
        {
            ResetReadFrame();

            if (dataAr == null)
            {
                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksTrb_DataNullOrSimilar;
            }
            else if (dataAr.Length < trbFrame.AppInfoLength)
            {
                // Only the first two bytes are read, but the block must be at least the frame's
                // AppInfoLength long.
                SegDataFail.CurrentFail = SegDataFail.SegmentData_OksTrb_ReadDataAndInfoMismatch;
            }
            else
            {
                appMemVersion = dataAr[0];
                appMemStructure = dataAr[1];
            }
        }

        internal int ApplicationMemoryVersion
        {
            get { return appMemVersion; }
        }

        internal int PointerNibbles
        {
            // Returns the structure byte, which this class uses as the number of pointer nibbles.
            get { return appMemStructure; }
        }

        internal int NumberOfEvents
        {
            // Four events per nibble, for example 3 nibbles give 12.
            get { return PointerNibbles*4; }
        }
    }
}
